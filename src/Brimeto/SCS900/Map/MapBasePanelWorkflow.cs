using System;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Driver.Instrument;

namespace Brimeto.SCS900.Map
{
    public abstract class MapBasePanelWorkflow: PanelBasedWorkflow
    {
        /// <summary>Workflow data key of the map a workflow works on.</summary>
        public const string GCAlignmentBasedMapID = "Map";
        /// <summary>Workflow data key of the working alignment.</summary>
        public const string GCAlignmentID = "IGCAlignment";
        /// <summary>Workflow data key of the reference alignment.</summary>
        public const string GCReferenceAlignmentID = "ReferenceAlignment";

        public MapBasePanelWorkflow(IWorkflowArgs args) : base(args) { }

        protected override void OnRightfunctionKey(object sender, EventArgs args)
        {
            // can't use Instruments.theInstruments.IsValidShot() because the MapPanel may be created
            // by the sideshot panel before a shot is recorded
            if (InstrumentsInterface.TheInstruments.ConnectedToInstrument)
            {
                // Reflectorless return support 
                // Addresses part of BR9899
                if (InstrumentsInterface.TheInstruments.IsBrimetoSSeriesInstrument())
                {
                    if (!InstrumentsInterface.TheInstruments.IsConnectionLost())
                    {
                        IWorkflow sideShot = WorkflowManager.Instance.CreateWorkflow(
                            WORKFLOW_TYPE.INSTRUMENT_ACQUIRE_POINT);
                        ExecuteWorkflow(sideShot);
                    }
                }
            }
        }
    }
}
