namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The state the workflows share with the map.
    /// </summary>
    public static class GlobalData
    {
        public static IGCAlignment ReferenceAlignment;
        public static bool bHideRefLineCrossSections;
        public static bool bIsReinspection;
        public static IGCPoint designPtNode;
        public static IGCPoint designPtOnLine;
    }
}
