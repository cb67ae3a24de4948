namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// Keys of the workflow data.
    /// </summary>
    public static class WorkflowData
    {
        /// <summary>The map a workflow works on (the same key as MapBasePanelWorkflow.GCAlignmentBasedMapID).</summary>
        public const string MAP_SELECTED = "Map";
        /// <summary>Name of the layer of the quick alignment, which is always shown.</summary>
        public const string QUICKALIGN_LAYER = "QuickAlignLayer";
        /// <summary>A bool: whether the layer of a new alignment is shown (true when not set).</summary>
        public const string MAP_FORCE_NEW_ALIGNMENT_LAYER_VISIBLE = "ForceNewAlignmentLayerVisible";
    }
}
