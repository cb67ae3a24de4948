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
