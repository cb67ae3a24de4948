using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Resources;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Compute Coverage Map Workflow
    /// </summary>
    public class ComputeCoverageMapWorkflow : MapBasePanelWorkflow
    {
        /// <summary>
        /// Name of the workflow
        /// </summary>
        public override NLSmartString WorkflowName
        {
            get
            {
                return SCS900Strings.Task_ComputeCoverageMap;                
            }
        }

        /// <summary>
        /// TransparentWindow Prop.
        /// </summary>
        public override bool IsTransparentWindow
        {
            get
            {
                return true;
            }
        }

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="args">IWorkflowArgs</param>
        public ComputeCoverageMapWorkflow(IWorkflowArgs args)
            : base(args)
        {
            TakeMeasurementPanelTask initialTask = new TakeMeasurementPanelTask(this.Args);
            base.AddInitialTask(initialTask);
            SetFinalTask(initialTask);
        }
        #endregion

        /// <summary>
        /// Called when Compute Coverage Map is started. If this workflow is preempting another
        /// workflow then this is called when that workflow is left.
        /// </summary>
        /// <returns>true = Continue; OnAction will be called next</returns>
        protected override bool OnInit()
        {
            if ((null == MainMapClass.theShapeObjectDB.GetDesignSurface())
                || (MainMapClass.theShapeObjectDB.GetDesignSurface().IsRoad()
                && (null == MainMapClass.theShapeObjectDB.GetWorkingAlignment())))
            {
                SetParamValue(MapOptionArgs.CVMap_LastComputedDesignName,NLSmartString.Empty);
                return false;
            }

            return base.OnInit();
        }

        /// <summary>
        /// Called when the Workflow is Cancelled
        /// </summary>
        /// <returns>Should the Workflow be left</returns>
        protected override bool OnWorkflowCancel()
        {
            return base.OnWorkflowCancel();
        }

        /// <summary>
        /// Called when Compute Coverage Map is exited. If this workflow is preempting another
        /// workflow then this is called when that workflow is returned to, or the program exits
        /// </summary>
        /// <returns>true = Continue; false = cancel exit</returns>
        protected override bool OnWorkflowAccept()
        {            
            return true;
        }
    }
}
