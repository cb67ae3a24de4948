/*
 * Builds a modal form from a PanelBasedWorkflow: each task that is not post-command-only builds a
 * panel, and the panels that got controls are kept, either stacked from top to bottom or placed on
 * tabs. OK and Cancel hand over to the workflow's Accept and Cancel, and the form closes only when
 * these return true. HasPanels lets Run skip the form when no panel was kept, and m_bFinished
 * stops a close after OK or Cancel from cancelling again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// The modal dialog of a workflow: the panel of each task that shows one (as tabs in tab
    /// view), OK and Cancel.
    /// </summary>
    internal sealed class WorkflowDialog : Form
    {
        /// <summary>Called when a dialog has opened: tests press its buttons from here.</summary>
        internal static Action<WorkflowDialog> Opened;

        private readonly PanelBasedWorkflow m_workflow;
        /// <summary>
        /// Filled only in tab view, so ShowTask does nothing for stacked panels or for tasks
        /// without a panel.
        /// </summary>
        private readonly Dictionary<WorkflowPanelTask, TabPage> m_pages = new Dictionary<WorkflowPanelTask, TabPage>();
        private readonly List<GCExpandablePanel> m_panels = new List<GCExpandablePanel>();
        private TabControl m_tabs;
        /// <summary>
        /// Set once OK or Cancel has been handled, so that OnFormClosing does not run the
        /// workflow's Cancel a second time.
        /// </summary>
        private bool m_bFinished;
        private bool m_bAccepted;

        internal WorkflowDialog(PanelBasedWorkflow workflow)
        {
            m_workflow = workflow;
            Text = workflow.WorkflowName == null ? string.Empty : workflow.WorkflowName.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            GCUIFactory factory = new GCUIFactory();
            bool bTall = false;
            foreach (WorkflowPanelTask task in workflow.Tasks)
            {
                if (task.PostCommandOnly)
                {
                    continue;
                }
                GCExpandablePanel panel = new GCExpandablePanel();
                // A panel is kept only when BuildPanel returns true and the panel got controls;
                // otherwise it is disposed and the task shows nothing.
                if (task.BuildPanel(panel, factory) && panel.Controls.Count > 0)
                {
                    // A single tall panel is enough to give the whole form the 600-pixel height.
                    bTall |= panel.IsTall;
                    AddPanel(task, panel);
                }
                else
                {
                    panel.Dispose();
                }
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // Because the flow runs right to left, Cancel, which is added first, sits at the right
            // edge with OK to its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Click += delegate { PressCancel(); };
            Button ok = new Button();
            ok.Text = "OK";
            ok.Click += delegate { PressOk(); };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            // The button bar is added after the panels, so WinForms docks it first and it takes
            // the bottom edge before the panels or the tabs fill the rest.
            Controls.Add(buttons);
            ClientSize = new Size(GCUIFactory.ControlWidth + 40, bTall ? 600 : 440);
        }

        private void AddPanel(WorkflowPanelTask task, GCExpandablePanel panel)
        {
            if (m_workflow.TabView)
            {
                if (m_tabs == null)
                {
                    m_tabs = new TabControl();
                    m_tabs.Dock = DockStyle.Fill;
                    m_tabs.Alignment = m_workflow.TabsAtBottom ? TabAlignment.Bottom : TabAlignment.Top;
                    Controls.Add(m_tabs);
                }
                TabPage page = new TabPage(task.TaskName == null ? string.Empty : task.TaskName.ToString());
                panel.Dock = DockStyle.Fill;
                page.Controls.Add(panel);
                m_tabs.TabPages.Add(page);
                m_pages[task] = page;
            }
            else
            {
                // the panels one under the other
                panel.Dock = DockStyle.Top;
                panel.AutoSize = true;
                Controls.Add(panel);
                // Each new panel moves to the front of the docking order, so it is docked last and
                // lands under the earlier ones, which keeps task order from top to bottom.
                panel.BringToFront();
            }
            m_panels.Add(panel);
        }

        /// <summary>Whether any task shows a panel.</summary>
        internal bool HasPanels
        {
            get { return m_panels.Count > 0; }
        }

        /// <summary>Whether the dialog was closed with OK.</summary>
        internal bool Accepted
        {
            get { return m_bAccepted; }
        }

        internal void PressOk()
        {
            if (m_workflow.Accept(this))
            {
                m_bAccepted = true;
                // Set before DialogResult, because setting DialogResult closes the modal form and
                // raises OnFormClosing, which must not cancel a workflow that was accepted.
                m_bFinished = true;
                DialogResult = DialogResult.OK;
            }
        }

        internal void PressCancel()
        {
            if (m_workflow.Cancel())
            {
                m_bFinished = true;
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>Brings the tab of the task to the front.</summary>
        internal void ShowTask(WorkflowPanelTask task)
        {
            TabPage page;
            if (m_pages.TryGetValue(task, out page))
            {
                // m_tabs exists here because pages are only recorded in tab view.
                m_tabs.SelectedTab = page;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (Opened != null)
            {
                Opened(this);
            }
        }

        /// <summary>Closing by the title bar is Cancel.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!m_bFinished)
            {
                // A false from Cancel keeps the form open and leaves it unfinished, so a later
                // close asks again.
                e.Cancel = !m_workflow.Cancel();
                m_bFinished = !e.Cancel;
            }
            base.OnFormClosing(e);
        }
    }
}
