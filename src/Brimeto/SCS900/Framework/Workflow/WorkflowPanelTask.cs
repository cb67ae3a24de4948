using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brimeto.Notelib;
using Brimeto.Notelib.Units;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;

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
