using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A workflow that shows the panels of its tasks in a modal dialog with OK and Cancel.
    /// OK validates every task, runs their OnAction and post commands, then the final command,
    /// then OnWorkflowAccept.
    /// </summary>
    public abstract class PanelBasedWorkflow : IWorkflow
    {
        private readonly IWorkflowArgs m_args;
        private readonly List<WorkflowPanelTask> m_tasks = new List<WorkflowPanelTask>();
        private WorkflowPanelTask m_finalTask;
        private bool m_bTabView;
        private bool m_bTabsAtBottom;
        private IWin32Window m_owner;

        public PanelBasedWorkflow(IWorkflowArgs args)
        {
            m_args = args;
        }

        public IWorkflowArgs Args
        {
            get { return m_args; }
        }

        /// <summary>Title of the dialog.</summary>
        public virtual NLSmartString WorkflowName
        {
            get { return null; }
        }

        /// <summary>
        /// Whether the workflow lets the map show through. The dialog does not use it: a workflow
        /// whose tasks show no panel opens no window.
        /// </summary>
        public virtual bool IsTransparentWindow
        {
            get { return false; }
        }

        #region Overridables
        /// <summary>Called before the dialog opens; false: the workflow does not run.</summary>
        protected virtual bool OnInit()
        {
            return true;
        }

        /// <summary>Called on Cancel; false keeps the dialog open.</summary>
        protected virtual bool OnWorkflowCancel()
        {
            return true;
        }

        /// <summary>Called after the final command; false keeps the dialog open.</summary>
        protected virtual bool OnWorkflowAccept()
        {
            return true;
        }

        /// <summary>The command run after the tasks' actions, or null.</summary>
        protected virtual WorkflowCommand OnCreateFinalCommand(WorkflowPanelTask task)
        {
            return null;
        }

        /// <summary>The device's right function key; the dialog has no such key.</summary>
        protected virtual void OnRightfunctionKey(object sender, EventArgs args)
        {
        }
        #endregion

        #region Tasks
        protected void AddInitialTask(WorkflowPanelTask task)
        {
            AddTask(task);
        }

        /// <summary>Sets the task given to OnCreateFinalCommand (without one: the last task).</summary>
        protected void SetFinalTask(WorkflowPanelTask task)
        {
            AddTask(task);
            m_finalTask = task;
        }

        /// <summary>Shows the tasks' panels as tabs, the tabs below the panels when tabsAtBottom.</summary>
        protected void EnableTabView(WorkflowPanelTask[] tasks, bool tabsAtBottom)
        {
            foreach (WorkflowPanelTask task in tasks)
            {
                AddTask(task);
            }
            m_bTabView = true;
            m_bTabsAtBottom = tabsAtBottom;
        }

        private void AddTask(WorkflowPanelTask task)
        {
            if (!m_tasks.Contains(task))
            {
                m_tasks.Add(task);
            }
        }

        internal IList<WorkflowPanelTask> Tasks
        {
            get { return m_tasks; }
        }

        internal bool TabView
        {
            get { return m_bTabView; }
        }

        internal bool TabsAtBottom
        {
            get { return m_bTabsAtBottom; }
        }
        #endregion

        protected void SetParamValue(WorkflowParam param, NLSmartString value)
        {
            param.SetValueFromText(value == null ? string.Empty : value.ToString());
        }

        protected void ExecuteWorkflow(IWorkflow workflow)
        {
            WorkflowManager.Instance.RunWorkflow(workflow, m_owner);
        }

        #region Running
        /// <summary>Runs the workflow over owner; true when it was accepted.</summary>
        internal bool Run(IWin32Window owner)
        {
            if (!OnInit())
            {
                return false;
            }
            m_owner = owner;
            using (WorkflowDialog dialog = new WorkflowDialog(this))
            {
                if (!dialog.HasPanels)
                {
                    return Accept(null);
                }
                m_owner = dialog;
                dialog.ShowDialog(owner);
                return dialog.Accepted;
            }
        }

        /// <summary>
        /// What OK does. False when a task refused its data (its message is shown and its tab
        /// selected in dialog) or the workflow is not to be left.
        /// </summary>
        internal bool Accept(WorkflowDialog dialog)
        {
            foreach (WorkflowPanelTask task in m_tasks)
            {
                NLSmartString errorMsg;
                if (!task.Validate(out errorMsg))
                {
                    if (errorMsg != null)
                    {
                        WorkflowMessageBox.Show(errorMsg.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (dialog != null)
                    {
                        dialog.ShowTask(task);
                    }
                    return false;
                }
            }
            foreach (WorkflowPanelTask task in m_tasks)
            {
                if (!task.Act())
                {
                    return false;
                }
            }
            using (WaitMessageBox waitBox = new WaitMessageBox(m_owner))
            {
                foreach (WorkflowPanelTask task in m_tasks)
                {
                    if (task.PostCommand != null)
                    {
                        task.PostCommand.Run(waitBox);
                    }
                }
                WorkflowCommand command = OnCreateFinalCommand(m_finalTask ?? m_tasks[m_tasks.Count - 1]);
                if (command != null)
                {
                    command.Run(waitBox);
                }
            }
            return OnWorkflowAccept();
        }

        /// <summary>What Cancel does: the params the tasks set get their values back; false keeps the dialog open.</summary>
        internal bool Cancel()
        {
            if (!OnWorkflowCancel())
            {
                return false;
            }
            for (int i = m_tasks.Count - 1; i >= 0; i--)
            {
                m_tasks[i].RestoreParams();
            }
            return true;
        }
        #endregion
    }
}
