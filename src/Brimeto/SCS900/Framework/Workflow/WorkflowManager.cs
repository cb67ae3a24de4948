using System;

namespace Brimeto.SCS900.Framework.Workflow
{
    public class WorkflowManager
    {
        public static WorkflowManager Instance { get { throw new NotImplementedException(); } } // GEN
        public IWorkflow CreateWorkflow(WORKFLOW_TYPE type)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
