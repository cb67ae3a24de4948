using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A step of a workflow: its panel in the dialog, the check of the panel's data on OK
    /// (OnValidateData, where the settings are changed), its action and its post command.
    /// </summary>
    public abstract class WorkflowPanelTask
    {
        private readonly IWorkflowArgs m_args;
        private WorkflowCommand m_postCommand;
        private Control m_panel;
        /// <summary>Gives the params the task set their values back, the last set first.</summary>
        private readonly Stack<Action> m_undo = new Stack<Action>();

        public WorkflowPanelTask(IWorkflowArgs args)
        {
            m_args = args;
        }

        public IWorkflowArgs Args
        {
            get { return m_args; }
        }

        /// <summary>Title of the task's tab.</summary>
        public virtual NLSmartString TaskName
        {
            get { return null; }
        }

        #region Overridables
        /// <summary>Adds the task's controls to panel; false: the task shows no panel.</summary>
        protected virtual bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
        {
            return true;
        }

        /// <summary>Takes the data of the panel; false with a message (or null) keeps the dialog open.</summary>
        protected virtual bool OnValidateData(out NLSmartString errorMsg)
        {
            errorMsg = null;
            return true;
        }

        /// <summary>Called once every task's data is valid; false keeps the dialog open.</summary>
        protected virtual bool OnAction()
        {
            return true;
        }
        #endregion

        /// <summary>A task that shows no panel and only runs its post command.</summary>
        protected internal bool PostCommandOnly { get; set; }

        /// <summary>Sets the command run after the tasks' actions, before the final command.</summary>
        protected void SetPostCommand(WorkflowCommand command)
        {
            m_postCommand = command;
        }

        protected void RefreshPanelDisplay()
        {
            if (m_panel != null)
            {
                m_panel.PerformLayout();
                m_panel.Invalidate(true);
            }
        }

        #region Settings
        protected void SetBoolParamValue(BoolParam param, bool value)
        {
            m_undo.Push(param.KeepValue());
            param.BoolValue = value;
        }

        protected void SetIntParamValue(IntParam param, int value)
        {
            m_undo.Push(param.KeepValue());
            param.IntValue = value;
        }

        protected void SetDoubleParamValue(DoubleParam param, double value)
        {
            m_undo.Push(param.KeepValue());
            param.DoubleValue = value;
        }

        /// <summary>Sets the param from a text, parsed into the param's type.</summary>
        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            m_undo.Push(param.KeepValue());
            param.SetValueFromText(value == null ? string.Empty : value.ToString());
        }
        #endregion

        /// <summary>Shows a message with OK and Cancel (the only type there is).</summary>
        protected MessageBoxResultType ShowMessageBox(NLSmartString message, MessageBoxType type)
        {
            DialogResult result = WorkflowMessageBox.Show(message.ToString(), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            return result == DialogResult.OK ? MessageBoxResultType.Ok : MessageBoxResultType.Cancel;
        }

        /// <summary>Runs another workflow over the active window.</summary>
        protected void ExecuteWorkflow(IWorkflow workflow)
        {
            WorkflowManager.Instance.RunWorkflow(workflow, null);
        }

        #region Used by the workflow
        internal WorkflowCommand PostCommand
        {
            get { return m_postCommand; }
        }

        internal bool BuildPanel(GCExpandablePanel panel, IGCUIFactory factory)
        {
            m_panel = panel;
            return OnCreatePanel(panel, factory);
        }

        internal bool Validate(out NLSmartString errorMsg)
        {
            return OnValidateData(out errorMsg);
        }

        internal bool Act()
        {
            return OnAction();
        }

        /// <summary>Gives the params the task set the values they had before.</summary>
        internal void RestoreParams()
        {
            while (m_undo.Count > 0)
            {
                m_undo.Pop()();
            }
        }
        #endregion
    }
}
