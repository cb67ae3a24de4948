using System;
using Brimeto.Notelib;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    public abstract class WorkflowPanelTask
    {
        public WorkflowPanelTask(IWorkflowArgs args)
        {
            throw new NotImplementedException(); // GEN
        }
        public IWorkflowArgs Args { get { throw new NotImplementedException(); } } // GEN
        public virtual NLSmartString TaskName { get { throw new NotImplementedException(); } } // GEN
        protected virtual bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnValidateData(out NLSmartString errorMsg)
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnAction()
        {
            throw new NotImplementedException(); // GEN
        }
        protected bool PostCommandOnly { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        protected void SetPostCommand(WorkflowCommand command)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void RefreshPanelDisplay()
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetBoolParamValue(BoolParam param, bool value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetIntParamValue(IntParam param, int value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetDoubleParamValue(DoubleParam param, double value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected MessageBoxResultType ShowMessageBox(NLSmartString message, MessageBoxType type)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ExecuteWorkflow(IWorkflow workflow)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
