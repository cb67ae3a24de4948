/*
 * A map options dialog whose tasks sit in a tab view, with a final command that applies the user's
 * choices to the alignment-based map. OnInit snapshots the grid and design-contour settings before
 * the user edits anything. The two commands compare current settings against that snapshot so that
 * costly work runs only when a relevant value changed: rebuilding the coverage map, or
 * regenerating contours. Both commands fetch the map and alignment from the workflow args by ID.
 * The command array lists CrossSectionCommand before ApplyMapOptionsCommand.
 */
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Settings;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;

using Brimeto.SCS900.Resources;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Map;

namespace Brimeto.SCS900.Map
{
    public class MapOptionsWorkflow : MapBasePanelWorkflow
    {
        private bool m_prevShowDesignContours;
        private double m_prevDesignContoursInterval;
        private bool m_prevShowGrid;
        private bool m_prevShowCutFillGrid;
        private bool m_prevShowSurfaceGrid;
        private double m_prevGridSize;

        public override Brimeto.Notelib.NLSmartString WorkflowName
        {
            get
            {
                return SCS900Strings.Workflow_MapOptions;
            }
        }

        /// <summary>
        /// Bundles cross-section and coverage handling with the general apply step, so finishing
        /// the workflow runs both against the same workflow instance.
        /// </summary>
        protected override WorkflowCommand OnCreateFinalCommand(WorkflowPanelTask task)
        {
            return new MultiWorkflowCommand(task, new WorkflowCommand[]
            {
                new CrossSectionCommand(task, this),
                new ApplyMapOptionsCommand(task, this)
            });
        }

        /// <summary>
        /// Registers the display, options, layer and rotation tasks as the tabs of this workflow
        /// panel.
        /// </summary>
        public MapOptionsWorkflow(IWorkflowArgs args): base(args)
        {
            MapDisplayOptionsTask mapDisplayOptionsTask = new MapDisplayOptionsTask(base.Args);
            MapOptionsTask mapOptionsTask = new MapOptionsTask(base.Args);
            MapLayerOptionTask mapLayerOptionTask = new MapLayerOptionTask(base.Args);
            MapRotationOptionTask mapRotationOptionTask = new MapRotationOptionTask(base.Args);
            base.EnableTabView(new WorkflowPanelTask[]
            {
                mapDisplayOptionsTask,
                mapOptionsTask,
                mapLayerOptionTask,
                mapRotationOptionTask
            }, false);
        }

        public bool PreviousShowGrid
        {
            get
            {
                return this.m_prevShowGrid;
            }
        }
        public bool PreviousShowCutFillGrid
        {
            get
            {
                return this.m_prevShowCutFillGrid;
            }
        }
        public bool PreviousShowSurfaceGrid
        {
            get
            {
                return this.m_prevShowSurfaceGrid;
            }
        }
        public double PreviousGridSize
        {
            get
            {
                return this.m_prevGridSize;
            }
        }
        public bool PrevShowDesignContours
        {
            get
            {
                return this.m_prevShowDesignContours;
            }
        }
        public double PrevDesignContoursInterval
        {
            get
            {
                return this.m_prevDesignContoursInterval;
            }
        }

        /// <summary>
        /// The snapshot must be taken here, before the tabs change MapOptionArgs; otherwise the
        /// commands could not tell which settings changed. Grid size is read from the measurement
        /// settings, not from the map options.
        /// </summary>
        protected override bool OnInit()
        {
            this.m_prevShowGrid = MapOptionArgs.ShowGrid.BoolValue;
            this.m_prevShowDesignContours = MapOptionArgs.ShowDesignContours.BoolValue;
            this.m_prevShowCutFillGrid = MapOptionArgs.ShowCutFillGrid.BoolValue;
            this.m_prevShowSurfaceGrid = MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue;
            this.m_prevDesignContoursInterval = MapOptionArgs.IntervalDesignContours.DoubleValue;
            this.m_prevGridSize = MeasurementSettingBaseArgs.GridSize.DoubleValue;

            return base.OnInit();
        }
    }
}

/// <summary>
/// Pushes the current map option values onto the alignment-based map, then redraws it. It stops any
/// drawing in progress before changing coverage, contours and rotation.
/// </summary>
internal class ApplyMapOptionsCommand : SynchronousCommand
{
    private MapOptionsWorkflow m_workflow;

    /// <summary>
    /// Together with HideCancelButton, this leaves the user no way to interrupt the apply step.
    /// </summary>
    public override bool IsCancelEnabled
    {
        get
        {
            return false;
        }
    }

    public override bool HideCancelButton
    {
        get
        {
            return true;
        }
    }

    public ApplyMapOptionsCommand(WorkflowPanelTask task, MapOptionsWorkflow workflow): base (task)
    {
        this.m_workflow = workflow;
    }

    protected override bool OnExecute()
    {
        IGCAlignmentBasedMap gcAlignmentBasedMap = base.Args.GetData(MapBasePanelWorkflow.GCAlignmentBasedMapID) as IGCAlignmentBasedMap;
        (gcAlignmentBasedMap as IGCMap).CancelDrawing();
        // Picks at most one coverage type, with cut/fill first, then elevation, then cut/fill
        // surface. For example, ShowGrid true, ShowCutFillGrid false and ShowElevGrid true gives
        // eElevation. With ShowGrid false the result stays eNone whatever the other flags are.
        eCoverageType coverageOption = eCoverageType.eNone;
        if (MapOptionArgs.ShowGrid.BoolValue)
        {
            if (MapOptionArgs.ShowCutFillGrid.BoolValue)
            {
                coverageOption = eCoverageType.eCutFill;
            }
            else if (MapOptionArgs.ShowElevGrid.BoolValue)
            {
                coverageOption = eCoverageType.eElevation;
            }
            else if (MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue)
            {
                coverageOption = eCoverageType.eCutFillSurface;
            }
        }

        gcAlignmentBasedMap.SetCoverageMap(coverageOption, MeasurementSettingBaseArgs.GridSize.DoubleValue, false);
        // Only the map's visibility flag is set here; CrossSectionCommand supplies the actual
        // cross-section lines.
        gcAlignmentBasedMap.ShowCrossSectionLines = MapOptionArgs.ShowCrossSectionLine.BoolValue;

        if (MapOptionArgs.ShowDesignContours.BoolValue)
        {
            // Contours are regenerated only if they were hidden before or the interval changed.
            // For example, a previous interval of 0.5 and a new one of 1.0 regenerates them.
            // Contours that were already shown at the same interval are left as they are.
            if (!this.m_workflow.PrevShowDesignContours || this.m_workflow.PrevDesignContoursInterval != MapOptionArgs.IntervalDesignContours.DoubleValue)
            {
                this.UpdateWaitMessageBox(SCS900Strings.Wait_GeneratingContours);
                gcAlignmentBasedMap.GenerateSurfaceInView();
            }
        }
        else
        {
            // Turning contours off clears the surface from the view.
            gcAlignmentBasedMap.ClearSurfaceInView();
        }
        // Every rotation type other than north-up turns map rotation on.
        MapRotationTypes mapRotationTypes = (MapRotationTypes)MapOptionArgs.MapRotationType.IntValue;
        if (mapRotationTypes != MapRotationTypes.eNorthUp)
        {
            (gcAlignmentBasedMap as IGCMap).SetRotation(true);
        }
        else
        {
            (gcAlignmentBasedMap as IGCMap).SetRotation(false);
        }
        (gcAlignmentBasedMap as IGCMap).Redraw();

        return true;
    }

    protected override bool OnFinish()
    {
        return true;
    }
}

/// <summary>
/// Refreshes cross-section lines for the current alignment and the global reference alignment. It
/// runs the base coverage map steps only when the grid settings changed and the grid is still
/// shown.
/// </summary>
internal class CrossSectionCommand : CoverageMapCommand
{
    private readonly MapOptionsWorkflow m_workflow;
    /// <summary>
    /// Set by InitializeAndCheckIsFinal; OnExecute and OnFinish use it to decide whether to
    /// delegate to the base class.
    /// </summary>
    private bool m_isCoverageMapNeeded;
    
    public override bool IsCancelEnabled
    {
        get
        {
            return false;
        }
    }

    public CrossSectionCommand(WorkflowPanelTask task, MapOptionsWorkflow workflow) : base(task)
    {
        this.m_workflow = workflow;
        m_isCoverageMapNeeded = false;
    }

    /// <summary>
    /// A change to any of the four grid values marks the coverage map as needed, but only while
    /// ShowGrid is on. For example, changing the grid size from 1.0 to 2.0 with the grid shown
    /// needs a rebuild. Turning the grid off changes ShowGrid, yet the result is false. When
    /// nothing is needed, the method returns true without consulting the base.
    /// </summary>
    protected override bool InitializeAndCheckIsFinal()
    {
        this.m_isCoverageMapNeeded = false;

        if (this.m_workflow.PreviousGridSize != MeasurementSettingBaseArgs.GridSize.DoubleValue ||
            this.m_workflow.PreviousShowGrid != MapOptionArgs.ShowGrid.BoolValue ||
            this.m_workflow.PreviousShowCutFillGrid != MapOptionArgs.ShowCutFillGrid.BoolValue ||
            this.m_workflow.PreviousShowSurfaceGrid != MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue)
        {
            this.m_isCoverageMapNeeded = MapOptionArgs.ShowGrid.BoolValue;
        }
        
        if (!this.m_isCoverageMapNeeded)
        {
            return true;
        }

        return base.InitializeAndCheckIsFinal();
    }

    protected override bool OnExecute()
    {
        // The check runs again here, so the flag reflects the settings at execution time.
        if (!this.InitializeAndCheckIsFinal())
        {
            return false;
        }

        IGCAlignmentBasedMap gcAlignmentBasedMap = base.Args.GetData(MapBasePanelWorkflow.GCAlignmentBasedMapID) as IGCAlignmentBasedMap;
        IGCAlignment gcAlignment = base.Args.GetData(MapBasePanelWorkflow.GCAlignmentID) as IGCAlignment;
        // The per-alignment checks below are skipped entirely unless at least one of the two
        // alignments defines cross sections.
        bool hasXSections = (gcAlignment != null && gcAlignment.IsXSectionDefined) ||
            (GlobalData.ReferenceAlignment != null && GlobalData.ReferenceAlignment.IsXSectionDefined);
        if (hasXSections)
        {
            if (gcAlignment != null)
            {
                // The visibility flag is set even when lines are not generated, so switching the
                // option off also records that on the alignment.
                gcAlignment.ShouldShowRoadXSections = MapOptionArgs.ShowCrossSectionLine.BoolValue;
                if (MapOptionArgs.ShowCrossSectionLine.BoolValue && gcAlignment.IsXSectionDefined)
                {
                    base.UpdateWaitMessageBox(SCS900Strings.Wait_GeneratingXSectionLines);
                    gcAlignmentBasedMap.SetAlignmentCrossSectionLines(MapBasePanelWorkflow.GCAlignmentID, gcAlignment.GetXSectionLines());
                }
            }
            if (GlobalData.ReferenceAlignment != null)
            {
                // Uses the reference alignment's offset polyline when it has one, and otherwise
                // the reference alignment itself.
                IGCAlignment referenceAlignment = GlobalData.ReferenceAlignment.OffsetPolyline;
                if (referenceAlignment == null)
                {
                    referenceAlignment = GlobalData.ReferenceAlignment;
                }
                referenceAlignment.ShouldShowRoadXSections = MapOptionArgs.ShowCrossSectionLine.BoolValue;
                if (MapOptionArgs.ShowCrossSectionLine.BoolValue && referenceAlignment.IsXSectionDefined)
                {
                    base.UpdateWaitMessageBox(SCS900Strings.Wait_GeneratingXSectionLines);
                    gcAlignmentBasedMap.SetAlignmentCrossSectionLines(MapBasePanelWorkflow.GCReferenceAlignmentID, referenceAlignment.GetXSectionLines());
                }
            }
        }

        // The base coverage map execution runs only after the cross-section lines have been set.
        if (this.m_isCoverageMapNeeded)
        {
            return base.OnExecute();
        }

        return true;
    }

    protected override bool OnFinish()
    {
        // Finishing mirrors OnExecute: the base finish step runs only if the coverage map was
        // rebuilt.
        if (this.m_isCoverageMapNeeded)
        {
            return base.OnFinish();
        }
        
        return true;
    }

}
