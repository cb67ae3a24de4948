namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A workflow the program runs.
    /// </summary>
    public interface IWorkflow
    {
        IWorkflowArgs Args { get; }
    }
}
