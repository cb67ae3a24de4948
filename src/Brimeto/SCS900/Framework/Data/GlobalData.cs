namespace Brimeto.SCS900.Framework.Data
{
    public static class GlobalData
    {
        public static IGCAlignment ReferenceAlignment;
        public static bool bHideRefLineCrossSections;
        public static bool bIsReinspection;
        public static IGCPoint designPtNode;
        public static IGCPoint designPtOnLine;
    }
}
