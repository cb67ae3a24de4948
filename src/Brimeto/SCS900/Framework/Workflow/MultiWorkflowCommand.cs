using System;

namespace Brimeto.SCS900.Framework.Workflow
{
    public class MultiWorkflowCommand : WorkflowCommand
    {
        public MultiWorkflowCommand(WorkflowPanelTask task, WorkflowCommand[] commands)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
