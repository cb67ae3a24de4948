using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Workflow
{
    public abstract class PanelBasedWorkflow
    {
        public PanelBasedWorkflow(IWorkflowArgs args)
        {
            throw new NotImplementedException(); // GEN
        }
        public IWorkflowArgs Args { get { throw new NotImplementedException(); } } // GEN
        public virtual NLSmartString WorkflowName { get { throw new NotImplementedException(); } } // GEN
        public virtual bool IsTransparentWindow { get { throw new NotImplementedException(); } } // GEN
        protected virtual bool OnInit()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnWorkflowCancel()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnWorkflowAccept()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual WorkflowCommand OnCreateFinalCommand(WorkflowPanelTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual void OnRightfunctionKey(object sender, EventArgs args)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void AddInitialTask(WorkflowPanelTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetFinalTask(WorkflowPanelTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void EnableTabView(WorkflowPanelTask[] tasks, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ExecuteWorkflow(IWorkflow workflow)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
