using System.Windows.Forms;
using Brimeto.SCS900.Map;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// Creates the workflows of the program and runs them.
    /// </summary>
    public class WorkflowManager
    {
        private static readonly WorkflowManager s_instance = new WorkflowManager();

        public static WorkflowManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// A new workflow of the type with empty args, or null for a type that is not this program's.
        /// </summary>
        public IWorkflow CreateWorkflow(WORKFLOW_TYPE type)
        {
            IWorkflowArgs args = new WorkflowArgsTable();
            switch (type)
            {
                case WORKFLOW_TYPE.MAP_OPTIONS:
                    return new MapOptionsWorkflow(args);
                case WORKFLOW_TYPE.MAP_SET_LAYER_VISIBILITY:
                    return new MapSetLayerVisibilityWorkflow(args);
                case WORKFLOW_TYPE.COMPUTE_COVERAGE_MAP:
                    return new ComputeCoverageMapWorkflow(args);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs a workflow as a modal dialog over owner (a workflow without a panel to show runs
        /// as if OK were pressed). True when it was accepted; false when it did not start (its
        /// OnInit or a null workflow) or was cancelled.
        /// </summary>
        public bool RunWorkflow(IWorkflow workflow, IWin32Window owner)
        {
            PanelBasedWorkflow panelWorkflow = workflow as PanelBasedWorkflow;
            return panelWorkflow != null && panelWorkflow.Run(owner);
        }
    }
}
