namespace Brimeto.SCS900.Framework.Workflow
{
    public interface IWorkflowArgs
    {
        object GetData(string id);
        void SetData(string id, object data);
    }
}
