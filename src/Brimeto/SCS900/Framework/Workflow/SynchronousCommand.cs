using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A command that runs on the UI thread: OnExecute, then OnFinish when OnExecute succeeded.
    /// The texts of UpdateWaitMessageBox are shown in a wait box while it runs.
    /// </summary>
    public abstract class SynchronousCommand : WorkflowCommand
    {
        /// <summary>Workflow data key of the map the command works on.</summary>
        protected const string MeasurementScreenId = WorkflowData.MAP_SELECTED;

        private WaitMessageBox m_waitBox;

        public SynchronousCommand(WorkflowPanelTask task)
            : base(task)
        {
        }

        /// <summary>The work; false: it failed and OnFinish is not called.</summary>
        protected virtual bool OnExecute()
        {
            return true;
        }

        protected virtual bool OnFinish()
        {
            return true;
        }

        /// <summary>
        /// Prepares the work; false stops it. The framework does not call it: a command's
        /// OnExecute calls it first.
        /// </summary>
        protected virtual bool InitializeAndCheckIsFinal()
        {
            return true;
        }

        /// <summary>True: the wait box shows no Cancel button.</summary>
        public virtual bool HideCancelButton
        {
            get { return false; }
        }

        /// <summary>Whether the Cancel button of the wait box is enabled.</summary>
        public virtual bool IsCancelEnabled
        {
            get { return true; }
        }

        internal override bool Run(WaitMessageBox waitBox)
        {
            m_waitBox = waitBox;
            return OnExecute() && OnFinish();
        }

        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            param.SetValueFromText(value == null ? string.Empty : value.ToString());
        }

        protected void SetBoolParamValue(BoolParam param, bool value)
        {
            param.BoolValue = value;
        }

        protected void ShowErrorMessage(NLSmartString message)
        {
            WorkflowMessageBox.Show(message.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected void ShowInfoMessage(NLSmartString message)
        {
            WorkflowMessageBox.Show(message.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected void UpdateWaitMessageBox(NLSmartString message)
        {
            m_waitBox.ShowText(message.ToString(), !HideCancelButton, IsCancelEnabled);
        }
    }
}
