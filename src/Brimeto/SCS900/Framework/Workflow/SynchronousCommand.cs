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
