namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// The data a workflow and its tasks share, by key.
    /// </summary>
    public interface IWorkflowArgs
    {
        object GetData(string id);
        void SetData(string id, object data);
    }
}
