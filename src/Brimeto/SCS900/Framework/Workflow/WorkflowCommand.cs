using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// Work a workflow does after its tasks' actions. It works on the args of its task.
    /// </summary>
    public abstract class WorkflowCommand
    {
        private readonly WorkflowPanelTask m_task;

        protected WorkflowCommand(WorkflowPanelTask task)
        {
            m_task = task;
        }

        public IWorkflowArgs Args
        {
            get { return m_task.Args; }
        }

        /// <summary>Runs the command, its texts shown in waitBox; false when it failed.</summary>
        internal abstract bool Run(WaitMessageBox waitBox);
    }
}
