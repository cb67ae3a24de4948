namespace Brimeto.SCS900.Workflow
{
    /// <summary>
    /// Workflow types of the wider program.
    /// </summary>
    public enum GC_WorkflowType
    {
        GNSSEBubbleCalibration = 100
    }
}
