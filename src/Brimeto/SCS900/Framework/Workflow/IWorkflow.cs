namespace Brimeto.SCS900.Framework.Workflow
{
    public interface IWorkflow
    {
        IWorkflowArgs Args { get; }
    }
}
