using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Workflow
{
    public abstract class SynchronousCommand : WorkflowCommand
    {
        public SynchronousCommand(WorkflowPanelTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnExecute()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool OnFinish()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual bool InitializeAndCheckIsFinal()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual bool HideCancelButton { get { throw new NotImplementedException(); } } // GEN
        public virtual bool IsCancelEnabled { get { throw new NotImplementedException(); } } // GEN
        protected const string MeasurementScreenId = default; // GEN
        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void SetBoolParamValue(BoolParam param, bool value)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ShowErrorMessage(NLSmartString message)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ShowInfoMessage(NLSmartString message)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void UpdateWaitMessageBox(NLSmartString message)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
