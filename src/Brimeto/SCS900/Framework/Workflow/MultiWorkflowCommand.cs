using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// Commands run one after the other. A command that fails does not stop the next ones.
    /// </summary>
    public class MultiWorkflowCommand : WorkflowCommand
    {
        private readonly WorkflowCommand[] m_commands;

        public MultiWorkflowCommand(WorkflowPanelTask task, WorkflowCommand[] commands)
            : base(task)
        {
            m_commands = commands;
        }

        /// <summary>Runs every command; true when all of them succeeded.</summary>
        internal override bool Run(WaitMessageBox waitBox)
        {
            bool bAllDone = true;
            foreach (WorkflowCommand command in m_commands)
            {
                bAllDone &= command.Run(waitBox);
            }
            return bAllDone;
        }
    }
}
