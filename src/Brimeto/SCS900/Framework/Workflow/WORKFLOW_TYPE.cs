namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// The workflows WorkflowManager.CreateWorkflow knows.
    /// </summary>
    public enum WORKFLOW_TYPE
    {
        INSTRUMENT_ACQUIRE_POINT,
        MAP_OPTIONS,
        MAP_SET_LAYER_VISIBILITY,
        COMPUTE_COVERAGE_MAP
    }
}
