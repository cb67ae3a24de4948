using System;

namespace Brimeto.SCS900.Framework.Workflow
{
    public abstract class WorkflowCommand
    {
        public IWorkflowArgs Args { get { throw new NotImplementedException(); } } // GEN
    }
}
