namespace Brimeto.SCS900.Framework.Workflow
{
    public static class WorkflowData
    {
        public const string MAP_SELECTED = default; // GEN
        public const string QUICKALIGN_LAYER = default; // GEN
        public const string MAP_FORCE_NEW_ALIGNMENT_LAYER_VISIBLE = default; // GEN
    }
}
