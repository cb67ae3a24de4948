using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// The data a workflow works on, by key. A key that was never set gives null.
    /// </summary>
    public class WorkflowArgsTable : IWorkflowArgs
    {
        private readonly Dictionary<string, object> m_data = new Dictionary<string, object>();

        public object GetData(string id)
        {
            object data;
            m_data.TryGetValue(id, out data);
            return data;
        }

        public void SetData(string id, object data)
        {
            m_data[id] = data;
        }
    }
}
