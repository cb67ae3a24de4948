/*
 * Builds an abstract map that adds alignment, shape-database, DXF background and coverage drawing
 * tasks to the GCMap base, and turns the view to follow an alignment or the GPS track. Initialize
 * creates the four tasks, inserts them into m_MapMainTask and registers two of them with
 * BlueBerryHintManager; CancelDrawing, ResetBuffer and Unintialize then pass each call on to all
 * four, so Initialize must run before any of them. Most public members hand the call to a single
 * task, while the two extent methods merge DXF, alignment and shape database bounds.
 * SetCurrentLocation sets m_dGpsRotation, which SetGuideArrow and ComputeGuideArrowAzimuth use to
 * orient the guide arrow drawn by an operation registered in the constructor.
 */
using System;
using System.Collections.Generic;
using Brimeto.SCS900.Framework.Map;
using System.Drawing;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.Notelib.Units;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Resources;
using System.Windows.Forms;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Derived maps inherit the task wiring set up here; the task fields stay null until
    /// Initialize, so members that touch them need Initialize to have run first.
    /// </summary>
    public abstract class GCAlignmentBasedMap : GCMap, IGCAlignmentBasedMap, IDetailModeVisibilityChangeListner
    {
        /// <summary>
        /// Owns the design (foreground) and site (background) DXF files and all avoidance, warning
        /// and flash zone handling; most zone members of this class pass their call to it.
        /// </summary>
        protected GCMapDrawDxfBackgroundTask m_DrawDxfBackgroundTask;
        protected MapShapeDatabaseDrawTask m_DrawShapeDatabaseTask;
        /// <summary>
        /// Holds the alignment polylines by id; GetAlignmentShape reads from it when
        /// SetCurrentLocation looks for an alignment to rotate along.
        /// </summary>
        protected MapDrawAlignmentTask m_DrawAlignmentTask;       
        protected GCCoverageDrawTask m_CoverageDrawTask;
        /// <summary>
        /// Anchor for GPSTrack rotation: the view only turns once the current fix has moved more
        /// than 0.75 away from this point, measured by Inverse, and then the anchor moves to that
        /// fix.
        /// </summary>
        public NLLocation m_LastRotateLocation = NLLocation.GetInvalidLoc();

        /// <summary>
        /// Shows or hides the cross-section lines that SetAlignmentCrossSectionLines handed to the
        /// alignment task.
        /// </summary>
        public bool ShowCrossSectionLines
        {
            get { return m_DrawAlignmentTask.ShowCrossSectionLines; }
            set { m_DrawAlignmentTask.ShowCrossSectionLines = value; }
        }

        /// <summary>
        /// Target point of the guide arrow; SetGuideArrow stores an invalid location in place of
        /// null, so readers can call IsValid without a null check.
        /// </summary>
        public NLLocation m_GuideArrowLoc = NLLocation.GetInvalidLoc();
        /// <summary>
        /// Stored by SetCurrentTSLocation and passed to ZoomFull so that location is kept in view
        /// along with the GPS location.
        /// </summary>
        public NLLocation m_CurrentTSLocation = NLLocation.GetInvalidLoc();
        /// <summary>
        /// Arrow angle cached by SetGuideArrow; it is recomputed only while the target HA is
        /// missing, and stays MissingValue until a valid angle is found.
        /// </summary>
        public double m_dGuideArrowAzimuth = NLConstants.MissingValue;
        /// <summary>
        /// View-space heading derived from the last two valid GPS fixes in SetCurrentLocation;
        /// MissingValue whenever either fix is invalid, which in turn makes
        /// ComputeGuideArrowAzimuth return MissingValue.
        /// </summary>
        public double m_dGpsRotation = NLConstants.MissingValue;
        public double m_dSpeed = NLConstants.MissingValue;
        /// <summary>
        /// Current and target HA as last passed to SetGuideArrow; the current value is stored only
        /// when it moves by more than the five-arcsecond tolerance or another change already forces
        /// a redraw.
        /// </summary>
        public double m_dTsCurrentHA = NLConstants.MissingValue;
        public double m_dTsTargetHA = NLConstants.MissingValue;

        /// <summary>
        /// Drawing operation for the guide arrow; OnDetailModeEnable and RemoveDrawingOperations
        /// switch its Enable flag on and off.
        /// </summary>
        MapDrawGuideArrowOperation m_drawGuideArrowOperation;

        public GCAlignmentBasedMap()
        {
            // The operation is registered at construction, before Initialize, so it relies on the
            // base class already having a _graphicDrawer at this point.
            m_drawGuideArrowOperation = new MapDrawGuideArrowOperation(this);
            this._graphicDrawer.AddDrawingOperations(m_drawGuideArrowOperation);
        }

        public override void Initialize()
        {
            // The base runs first because the lines below use m_MapMainTask and m_Transformer.
            base.Initialize();
            m_DrawAlignmentTask = new MapDrawAlignmentTask();
            m_MapMainTask.InsertTask(m_DrawAlignmentTask);
            m_DrawShapeDatabaseTask = new MapShapeDatabaseDrawTask(this);
            m_MapMainTask.InsertTask(m_DrawShapeDatabaseTask);
            m_DrawDxfBackgroundTask = new GCMapDrawDxfBackgroundTask();
            m_MapMainTask.InsertTask(m_DrawDxfBackgroundTask);
            // Only the shape database and coverage tasks are registered for hints; Unintialize
            // unregisters exactly these two.
            BlueBerryHintManager.GetInstance().RegisterTask(m_DrawShapeDatabaseTask);
            m_CoverageDrawTask = new GCCoverageDrawTask(this);
            m_MapMainTask.InsertTask(m_CoverageDrawTask);
            BlueBerryHintManager.GetInstance().RegisterTask(m_CoverageDrawTask);
            // The starting rotation state follows the MapRotationType option: None leaves the
            // transformer unrotated, and every other value, alignment or GPS track, turns rotation
            // on.
            MapRotationTypes rotationVal = (MapRotationTypes)MapOptionArgs.MapRotationType.IntValue;
            if (rotationVal == MapRotationTypes.None)
            {
                m_Transformer.SetRotation(false);
                m_bIsRotating = false;
            }
            else
            {
                m_Transformer.SetRotation(true);
                m_bIsRotating = true;
            }
        }

        public override void CancelDrawing()
        {
            // Stops all four sub-tasks before the base cancels its own drawing.
            m_DrawAlignmentTask.Cancel();
            m_DrawShapeDatabaseTask.Cancel();
            m_DrawDxfBackgroundTask.Cancel();
            m_CoverageDrawTask.Cancel();
            base.CancelDrawing();
        }

        public override void ResetBuffer()
        {
            // Here the base buffer is reset first and the sub-task buffers after, the reverse of
            // the order used in CancelDrawing.
            base.ResetBuffer();
            m_DrawAlignmentTask.ResetBuffer();
            m_DrawShapeDatabaseTask.ResetBuffer();
            m_DrawDxfBackgroundTask.ResetBuffer();
            m_CoverageDrawTask.ResetBuffer();
        }

        public override void Unintialize()
        {
            // Tasks are unregistered before they are disposed, then disposed in the reverse of the
            // order Initialize created them, and the base is torn down last.
            BlueBerryHintManager.GetInstance().UnregisterTask(m_DrawShapeDatabaseTask);
            BlueBerryHintManager.GetInstance().UnregisterTask(m_CoverageDrawTask);
            m_CoverageDrawTask.Dispose();
            m_DrawDxfBackgroundTask.Dispose();
            m_DrawShapeDatabaseTask.Dispose();
            m_DrawAlignmentTask.Dispose();
            base.Unintialize();
        }

        #region IGCMap Members

        /// <summary>
        /// Add graphic drawer
        /// </summary>
        /// <param name="drawOperations"></param>
        public void AddDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
        {
            // The null check makes this a no-op when the base drawer is absent.
            if (this._graphicDrawer != null)
            {
                _graphicDrawer.AddDrawingOperations(drawOperations);
            }
        }
        /// <summary>
        /// Remove graphic drawer
        /// </summary>
        /// <param name="drawOperations"></param>
        public void RemoveDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
        {
            if (this._graphicDrawer != null)
            {
                _graphicDrawer.RemoveDrawingOperations(drawOperations);
            }
            // Removing a detail-mode operation shows the guide arrow again, undoing the hiding
            // done by OnDetailModeEnable when detail mode turns on.
            if (drawOperations is IGCDetailModeDrawOperation && m_drawGuideArrowOperation != null)
            {
                m_drawGuideArrowOperation.Enable = true;
            }
        }

        /// <summary>
        /// Get map operations
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IGCMapInputHandler> GetMapOperations()
        {
            // Returns the drawer's own input handler collection as it stands.
            return this._graphicDrawer.InputHandlers;
        }

        #endregion IGCMap Members

        #region IDetailModeVisibilityChangeListner Members

        public void OnDetailModeEnable(Object sender, DetailModeVisibleArgs e)
        {
            // The arrow is shown only while detail mode is off: e.Enable true hides it and false
            // shows it.
            if (m_drawGuideArrowOperation != null)
            {
                m_drawGuideArrowOperation.Enable = !e.Enable;
            }
        }

        #endregion IDetailModeVisibilityChangeListner Members

        #region IGCAlignmentBased Members        

        /// <summary>
        /// Draw shape immediately
        /// </summary>
        /// <param name="point"></param>
        public void DrawPointImmediately(IGCPoint point)
        {
            // The point goes to both the shape database and the coverage task so check points also
            // appear on the coverage map.
            m_DrawShapeDatabaseTask.DrawPointImmediately(point);

            //This is the coding to draw the received check points on Coverage Map
            m_CoverageDrawTask.DrawPointImmediately(point);

            Point devPoint;
            // Only a 20 by 20 device-pixel square centred on the point is refreshed; a point
            // mapped to device (100, 50) updates the rectangle at (90, 40) of size 20 by 20.
            m_Transformer.WorldToDevice(point.Location, out devPoint);
            Rectangle r = new Rectangle(devPoint.X - 10, devPoint.Y - 10, 20, 20);
            UpdateScreen(r, true);
        }

        /// <summary>
        /// Draw shape immediately
        /// </summary>
        /// <param name="line"></param>
        public void DrawLineImmediately(IGCPolyline line)
        {
            m_DrawShapeDatabaseTask.DrawLineImmediately(line);
            // Lines span an unknown area, so an empty Rectangle is passed instead of a region
            // around the point.
            UpdateScreen(new Rectangle(), true);
        }

        /// <summary>
        /// Set Active Measure Line
        /// </summary>
        /// <param name="line"></param>
        public void SetActiveMeasuredLine(IGCPolyline line)
        {
            // Only records the line in the shape database task; nothing is redrawn here.
            m_DrawShapeDatabaseTask.SetActiveMeasuredLine(line);
        }

        /// <summary>
        /// Set the Coverage Map
        /// </summary>
        /// <param name="coverageMap"></param>
        public void SetCoverageMap(IGCCoverageMapParameters coverageMap)
        {
            // This overload and the two below only pass the coverage settings on; whether the map
            // recomputes or refreshes is decided inside the coverage task from the flags given.
            m_CoverageDrawTask.SetCoverageMap(coverageMap);
        }

        /// <summary>
        /// Set the coverage map for showing coverage after collecting shots.
        /// </summary>
        /// <param name="eCoverageType">Type of Coverage (Horizontal, Vertical, Spheroidal)</param>
        /// <param name="dCoverageSize">Coverage Size</param>
        /// <param name="bRecomputeCoverageMap">Flag indicating whether to recompute Coverage Map</param>
        public void SetCoverageMap(eCoverageType eCoverageType, double dCoverageSize, bool bRecomputeCoverageMap)
        {
            m_CoverageDrawTask.SetCoverageMap(eCoverageType, dCoverageSize, bRecomputeCoverageMap);
        }

        public void SetCoverageMap(eCoverageType eCoverageType, double dCoverageSize, bool bRecomputeCoverageMap, bool bForceRefresh)
        {
            m_CoverageDrawTask.SetCoverageMap(eCoverageType, dCoverageSize, bRecomputeCoverageMap, bForceRefresh);
        }

        public eCoverageType GetCoverageType()
        {
            return m_CoverageDrawTask.GetCoverageType();
        }

        public void CancelCoverageMap()
        {
            // Cancels only the coverage task, leaving the other drawing tasks running.
            m_CoverageDrawTask.Cancel();
        }

        /// <summary>
        /// If slave map has calculated coverage map, it needs redraw.
        /// </summary>
        public void RedrawWithUpdatedCoverageMap()
        {
            // The main task gets the current transformer and client size before the coverage is
            // recomputed, so the restarted drawing uses the present view.
            m_MapMainTask.SetTransformer(m_Transformer, m_ClientRect.Width, m_ClientRect.Height);
            m_CoverageDrawTask.Recompute();
            m_MapMainTask.Start();
        }

        /// <summary>
        /// Open the design file to draw
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool OpenDesignFile(string fileName, object internalObject, bool asForeground)
        {
            // asForeground chooses whether the file is treated as design (foreground) or site
            // (background) data, which GetMapExtents later filters by ShowDesignMap and
            // ShowSiteMap.
            return m_DrawDxfBackgroundTask.OpenDesignDxfFile(fileName, internalObject, asForeground);
        }

        /// <summary>
        /// Close the design file 
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public void CloseDesignFile(string fileName)
        {
            m_DrawDxfBackgroundTask.CloseDesignFile(fileName);
        }

        /// <summary>
        /// Open the avoidance file
        /// </summary>
        public bool LoadAvoidanceFile(string fileName, object internalObject, bool asForeground)
        {
            // Avoidance DXF loading goes through the same background task as design files, so zone
            // state lives next to the drawn DXF data.
            return m_DrawDxfBackgroundTask.LoadAvoidanceDxfFile(fileName, internalObject, asForeground);
        }
        /// <summary>
        /// Update the search radius for avoidance zone 
        /// </summary>
        /// <param name="dAvoidanceZoneTolerance">tolerance</param>
        public override void UpdateAvoidanceZoneTolerance(double dAvoidanceZoneTolerance)
        {
            // This and the zone members that follow forward directly to the DXF background task
            // and keep no state of their own.
            m_DrawDxfBackgroundTask.UpdateAvoidanceZoneTolerance(dAvoidanceZoneTolerance);
        }

        /// <summary>
        /// Create avoidance zones. This method can be called only when creating a new work order.
        /// </summary>
        public override bool CreateAvoidanceZones(object internalObject)
        {
            return m_DrawDxfBackgroundTask.CreateAvoidanceZones(internalObject);
        }

        /// <summary>
        /// Create warning zones
        /// </summary>
        /// <returns></returns>
        public override bool CreateWarningZones(double dAvoidanceZoneTolerance)
        {
            return m_DrawDxfBackgroundTask.CreateWarningZones(dAvoidanceZoneTolerance);
        }

        /// <summary>
        /// Pass a new GPS position to the avoidance zone handling
        /// </summary>
        public override int GPSPositionUpdated(NLLocation location)
        {
            // Returns the task's integer result unchanged to the caller.
            return m_DrawDxfBackgroundTask.GPSPositionUpdated(location);
        }

        /// <summary>
        /// Set the survey units
        /// </summary>
        public override bool SetUnits(int iSurveyUnits)
        {
            return m_DrawDxfBackgroundTask.SetUnits(iSurveyUnits);
        }

        /// <summary>
        /// Set avoidance and warning zone extents
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public override void SetExtents(double top, double bottom, double left, double right)
        {
            m_DrawDxfBackgroundTask.SetExtents(top, bottom, left, right);
        }

        /// <summary>
        /// Suspend display of avoidance zones
        /// </summary>
        /// <param name="bSuspend">true to suspend</param>
        public override void SuspendAvoidanceZoneOperation(bool bSuspend)
        {
            m_DrawDxfBackgroundTask.SuspendAvoidanceZoneOperation(bSuspend);
        }

        /// <summary>
        /// Display flash zone
        /// </summary>
        /// <param name="bFlashZoneNow">True, it means the current location is in flash zone.</param>
        public override void DrawFlashZone(bool bFlashZoneNow)
        {
            m_DrawDxfBackgroundTask.DrawFlashZone(bFlashZoneNow);
        }

        /// <summary>
        /// Suspend display of avoidance zones
        /// </summary>
        public override bool SuspendAvoidanceZone
        {
            get { return m_DrawDxfBackgroundTask.SuspendAvoidanceZone; }
            set { m_DrawDxfBackgroundTask.SuspendAvoidanceZone = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating if Avoidance Zones are flashing red/yellow.
        /// </summary>
        /// <remarks>
        /// By default, also includes avoidance zones (and warning zones if WarningZone show option is on).
        /// </remarks>
        public override bool EnableAvoidanceFlash
        {
            get { return m_DrawDxfBackgroundTask.EnableAvoidanceFlash; }
            set { m_DrawDxfBackgroundTask.EnableAvoidanceFlash = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating if Flash Zones are flashing red.
        /// </summary>
        public override bool EnableFlashZone
        {
            get { return m_DrawDxfBackgroundTask.EnableFlashZone; }
            set { m_DrawDxfBackgroundTask.EnableFlashZone = value; }
        }

        /// <summary>
        /// Load entity (Avoidance zone, Flash zone, Warning zone) from WO file
        /// </summary>
        public bool LoadAvoidanceEntities(object internalObject)
        {
            // Loads the zone entities stored with the work order through the internal object,
            // rather than from a named file.
            return m_DrawDxfBackgroundTask.OpenDxfEntities(internalObject);
        }

        /// <summary>
        /// Get the design DXF file names.
        /// </summary>
        public IEnumerable<string> GetDesignFileNames()
        {
            return m_DrawDxfBackgroundTask.GetDesignFileNames();
        }

        /// <summary>
        /// Get Dxf layers.
        /// </summary>
        public IEnumerable<NativeDxfLayer> GetDxfLayers()
        {
            return m_DrawDxfBackgroundTask.GetDxfLayers();
        }

        /// <summary>
        /// Draw design extent only
        /// </summary>
        public void ResetDxfExtents()
        {
            m_DrawDxfBackgroundTask.ResetDxfExtents();
        }

        /// <summary>
        /// Redraw the design file with new layers
        /// </summary>
        public void ReinitializeHiddenDxfLayers()
        {
            // Rebuilds the DXF task list so that layer visibility changes made elsewhere take
            // effect on the next draw.
            m_DrawDxfBackgroundTask.UpdateTaskList();
        }

        /// <summary>
        /// Get the extents for the total Map data 
        /// </summary>
        public NLExtents GetFullExtents()
        {
            // Unlike GetMapExtents, this ignores the show-design, show-site and check-point
            // options and always includes every source.
            NativeExtents nativeMapExtent = new NativeExtents();

            // DXF extents come in survey units and are converted to meters point by point before
            // being merged; files with empty extents are skipped, so an empty file list leaves
            // nativeMapExtent as constructed.
            foreach (NativeDxfFile dgn in m_DrawDxfBackgroundTask.GetForegroundDxfFiles())
            {
                NativeExtents nativeExtents = new NativeExtents();
                NativeDxfExtents dgnExtent = dgn.GetExtents(true);
                if (!dgnExtent.IsEmpty())
                {
                    double top, left, bottom;
                    // Both corner positions are converted with the same SurveyUnit option, so a
                    // change of that option between calls changes the result.
                    dgnExtent.GetTopLeft().GetPosition(out top, out left, out bottom);
                    top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                    dgnExtent.GetBottomRight().GetPosition(out top, out left, out bottom);
                    top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                    nativeMapExtent.UnionExtents(nativeExtents);
                }
            }
            // Background (site) DXF files are merged the same way as the foreground files above.
            foreach (NativeDxfFile dgn in m_DrawDxfBackgroundTask.GetBackgroundDxfFiles())
            {
                NativeExtents nativeExtents = new NativeExtents();
                NativeDxfExtents dgnExtent = dgn.GetExtents(true);
                if (!dgnExtent.IsEmpty())
                {
                    double top, left, bottom;
                    dgnExtent.GetTopLeft().GetPosition(out top, out left, out bottom);
                    top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                    dgnExtent.GetBottomRight().GetPosition(out top, out left, out bottom);
                    top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                    nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                    nativeMapExtent.UnionExtents(nativeExtents);
                }
            }

            double ymin, ymax, xmin, xmax;
            // The four outputs are passed in this order and then rearranged into the NLExtents
            // constructor's parameter order.
            nativeMapExtent.GetExtent(out xmin, out ymax, out xmax, out ymin);
            NLExtents nativeRetValue = new NLExtents(ymax, ymin, xmin, xmax);
            // Alignment extents and the whole shape database extent are added in NLExtents form
            // after the DXF bounds are converted.
            foreach (SCS900Polyline shape in m_DrawAlignmentTask.GetAlignmentShapes())
            {
                NLExtents alignExtents = shape.GetExtents();
                nativeRetValue.UnionExtents(alignExtents);
            }
            nativeRetValue.UnionExtents(MainMapClass.theShapeObjectDB.GetFullExtent());
            return nativeRetValue;
        }

        /// <summary>
        /// Get the map extents for zoom full
        /// </summary>
        public override NLExtents GetMapExtents()
        {
            NativeExtents nativeMapExtent = new NativeExtents();

            // Foreground DXF files count toward zoom-full only while the design map is shown.
            if (MapOptionArgs.ShowDesignMap.BoolValue)
            {
                foreach (NativeDxfFile dgn in m_DrawDxfBackgroundTask.GetForegroundDxfFiles())
                {
                    NativeExtents nativeExtents = new NativeExtents();
                    NativeDxfExtents dgnExtent = dgn.GetExtents(true);
                    if (!dgnExtent.IsEmpty())
                    {
                        double top, left, bottom;
                        dgnExtent.GetTopLeft().GetPosition(out top, out left, out bottom);
                        top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                        dgnExtent.GetBottomRight().GetPosition(out top, out left, out bottom);
                        top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                        nativeMapExtent.UnionExtents(nativeExtents);
                    }
                }
            }
            // Background DXF files count only while the site map is shown.
            if (MapOptionArgs.ShowSiteMap.BoolValue)
            {
                foreach (NativeDxfFile dgn in m_DrawDxfBackgroundTask.GetBackgroundDxfFiles())
                {
                    NativeExtents nativeExtents = new NativeExtents();
                    NativeDxfExtents dgnExtent = dgn.GetExtents(true);
                    if (!dgnExtent.IsEmpty())
                    {
                        double top, left, bottom;
                        dgnExtent.GetTopLeft().GetPosition(out top, out left, out bottom);
                        top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                        dgnExtent.GetBottomRight().GetPosition(out top, out left, out bottom);
                        top = NLConvert.UserUnitsToMeters(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        left = NLConvert.UserUnitsToMeters(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        bottom = NLConvert.UserUnitsToMeters(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
                        nativeExtents.AddPoint(new NativeLocation(top, left, bottom));
                        nativeMapExtent.UnionExtents(nativeExtents);
                    }
                }
            }

            double ymin, ymax, xmin, xmax;
            nativeMapExtent.GetExtent(out xmin, out ymax, out xmax, out ymin);
            NLExtents nativeRetValue = new NLExtents(ymax, ymin, xmin, xmax);

            // Check points enlarge the extents only when both the ShowCheckPts option and
            // EnableDrawCheckObjects are true; otherwise the shape database bounds leave them out.
            if (MapOptionArgs.ShowCheckPts.BoolValue && EnableDrawCheckObjects)
            {
                nativeRetValue.UnionExtents(MainMapClass.theShapeObjectDB.GetExtent());
            }
            else
            {
                nativeRetValue.UnionExtents(MainMapClass.theShapeObjectDB.GetExtentWithoutCheckPoints());
            }
            // The temporary database is updated with the extents as they stand here, before the
            // alignment shapes are merged below.
            m_MapTemporaryDB.UpdateExtents(nativeRetValue);

            foreach (SCS900Polyline shape in m_DrawAlignmentTask.GetAlignmentShapes())
            {
                NLExtents alignExtents = shape.GetExtents();
                nativeRetValue.UnionExtents(alignExtents);
            }
            return nativeRetValue;
        }

        /// <summary>
        /// Create a job updator to get a batch of update
        /// </summary>
        /// <returns></returns>
        public IGCMapBatchedUpdateDrawing CreateJobUpdator()
        {
            // Each call returns a new updater object; nothing here keeps a reference to it.
            return new GCMapBatchedUpdateJobDrawing();
        }

        public void SetAlignmentShape(string id, SCS900Polyline polySeg)
        {
            // Clearing with a null id while an alignment-based rotation type is chosen stops
            // rotation; this compares enum values, so it holds for AlignmentCW and every rotation
            // type ordered after it.
            if (id == null && (MapRotationTypes)MapOptionArgs.MapRotationType.IntValue >= MapRotationTypes.AlignmentCW)
                SetRotation(false);
            m_DrawAlignmentTask.SetAlignmentShape(id, polySeg);

            // The screen is refreshed only once the alignment task has a Control to draw on.
            if (m_DrawAlignmentTask.Control != null)
                UpdateScreen(new Rectangle(), true);
        }        

        public void SetAlignmentTangentPoints(string id, Dictionary<StationPoint, AlignmentPointType> tangentPoints)
        {
            // Same pattern as SetAlignmentShape: store in the alignment task, then redraw only if
            // it has a Control.
            m_DrawAlignmentTask.SetAlignmentTangentPoints(id, tangentPoints);
            if (m_DrawAlignmentTask.Control != null)
                UpdateScreen(new Rectangle(), true);
        }

        public void SetAlignmentCrossSectionLines(string id, List<SCS900Polyline> listOfCrossSectionLines)
        {
            m_DrawAlignmentTask.SetAlignmentCrossSectionLines(id, listOfCrossSectionLines);
            if (m_DrawAlignmentTask.Control != null)
                UpdateScreen(new Rectangle(), true);
        }

        public SCS900Polyline GetAlignmentShape(string id)
        {
            return m_DrawAlignmentTask.GetAlignmentShape(id);
        }

        public SCS900Polyline[] GetAlignmentShapes()
        {
            return m_DrawAlignmentTask.GetAlignmentShapes();
        }

        #endregion IGCAlignmentBased Members

        /// <summary>
        /// Zoom changes need no extra work in this class.
        /// </summary>
        public override void OnZoomChanged()
        {
        }

        /// <summary>
        /// Surface and contour hooks do nothing here; derived maps may override them.
        /// </summary>
        public virtual void SetUserDefinedContours(IContourGenerator contourGen)
        {
        }

        public virtual void GenerateSurfaceInView()
        {
        }

        public virtual void ClearSurfaceInView()
        {
        }

        public void SetCurrentTSLocation(NLLocation loc)
        {
            // Only stores the location; it takes effect on the next ZoomFull and triggers no
            // redraw.
            m_CurrentTSLocation = loc;
        }

        /// <summary>
        /// Zoom to full extents
        /// </summary>
        public override void ZoomFull()
        {
            // Zoom-full uses the option-filtered extents of GetMapExtents together with the
            // current GPS and TS locations.
            NLExtents extents = GetMapExtents();
            ZoomFull(extents, m_CurrentLocation, m_CurrentTSLocation);
        }

        public IEnumerable<NativeDxfEntity> SelectForegroundDxfLineEntities(double x, double y, double dSearchRadius)
        {
            return m_DrawDxfBackgroundTask.SelectForegroundDxfLineEntities(x, y, dSearchRadius);
        }

        public IEnumerable<SCS900Polyline> SelectForegroundDxfLines(double x, double y, double dSearchRadius)
        {
            return m_DrawDxfBackgroundTask.SelectForegroundDxfLines(x, y, dSearchRadius);
        }

        public IEnumerable<string> GetForegroundDxfLineEntityNames()
        {
            return m_DrawDxfBackgroundTask.GetForegroundDxfLineEntityNames();
        }

        public IEnumerable<SCS900Polyline> GetNamedForegroundDxfLineEntities(string name)
        {
            return m_DrawDxfBackgroundTask.GetNamedForegroundDxfLineEntities(name);
        }

        public IEnumerable<IGCPolyline> SelectLinesOnMap(double x, double y, double dSearchRadius)
        {
            // uint.MaxValue sets every filter bit, so both shape database polylines and foreground
            // DXF lines are returned.
            return SelectLinesOnMap(x, y, dSearchRadius, uint.MaxValue);
        }

        public IEnumerable<IGCPolyline> SelectLinesOnMap(double x, double y, double dSearchRadius, uint dwFilter)
        {
            // Bit 16 of the filter selects foreground DXF lines.
            const uint dxfLineFilter = 16;

            // The shape database is searched unless the filter is exactly 16; a filter of 16
            // returns only DXF lines, while 17 searches the shape database with 17 and also
            // returns DXF lines.
            if (dwFilter != dxfLineFilter)
            {
                foreach (IGCPolyline line in MainMapClass.theShapeObjectDB.SelectPolylines(x, y, dSearchRadius, dwFilter))
                {
                    yield return line;
                }
            }

            // Any filter that includes bit 16 also yields DXF lines; as an iterator, none of this
            // runs until the caller enumerates the result.
            if ((dwFilter & dxfLineFilter) == dxfLineFilter)
            {
                // Get selected DXF lines
                foreach (SCS900Polyline line in SelectForegroundDxfLines(x, y, dSearchRadius))
                {
                    yield return line;
                }
            }
        }

        public IEnumerable<SCS900Polyline> GetForegroundDxfLines(bool includeUnnamedLines, bool includeArcsCircles)
        {
            return m_DrawDxfBackgroundTask.GetForegroundDxfLineEntities(includeUnnamedLines, includeArcsCircles);
        }

        public override void SetCurrentLocation(NLLocation loc, double dSpeed)
        {
            NLLocation prevLocation;
            // The previous fix is kept so the heading can be derived from it and the location the
            // base call leaves in m_CurrentLocation.
            prevLocation = m_CurrentLocation;

            base.SetCurrentLocation(loc, dSpeed);
            // When neither the old nor the new fix is valid, nothing changes, including the
            // rotation state below.
            if ((prevLocation == null || !prevLocation.IsValid()) && (m_CurrentLocation == null || !m_CurrentLocation.IsValid()))
                return;
            // A heading is computed only from two valid fixes, and only when the speed is unknown
            // or at least 0.5, so a slow-moving receiver keeps its last heading.
            if (prevLocation != null && prevLocation.IsValid() && m_CurrentLocation != null && m_CurrentLocation.IsValid())
            {
                m_dSpeed = dSpeed;
                if (NLConstants.IsMissingValue(m_dSpeed) || (m_dSpeed >= 0.5))
                {
                    double dAzimuth;
                    m_CurrentLocation.Inverse(prevLocation, out dAzimuth);
                    if (!NLConstants.IsMissingValue(dAzimuth))
                    {
                        // The Inverse bearing becomes PI/2 minus the bearing before grid
                        // adjustment, e.g. a bearing of 0 gives PI/2; the screen is redrawn only
                        // if the guide arrow is shown.
                        m_dGpsRotation = Formatters.Instance.AdjustForGridDirection(NLMath.PI_DIV_2 - dAzimuth);
                        if (MapOptionArgs.ShowGuideArrow.BoolValue)
                        {
                            UpdateScreen(new Rectangle(), true);
                        }
                    }
                }
            }
            else
            {
                // Exactly one of the two fixes is valid here, so heading and speed are cleared.
                m_dGpsRotation = NLConstants.MissingValue;
                m_dSpeed = NLConstants.MissingValue;
            }

            bool updMap = false;
            // The transformer's rotation flag is brought into line with the option on every fix;
            // updMap is set only when rotation is switched on now, and it is passed to Rotate.
            MapRotationTypes rotationVal = (MapRotationTypes)MapOptionArgs.MapRotationType.IntValue;
            if (rotationVal == MapRotationTypes.None)
            {
                if (m_Transformer.IsRotating())
                    m_Transformer.SetRotation(false);
            }
            else if (!m_Transformer.IsRotating())
            {
                m_Transformer.SetRotation(true);
                updMap = true;
            }

            // Alignment rotation picks the first shape found among the station-offset, COGO and
            // coverage ids, in that order.
            if ((rotationVal == MapRotationTypes.AlignmentCCW) || (rotationVal == MapRotationTypes.AlignmentCW))
            {
                SCS900Polyline alignment;
                alignment = GetAlignmentShape(AlignmentIDs.ALIGNMENTID_STN_OFFSET);
                if (alignment == null)
                {
                    alignment = GetAlignmentShape(AlignmentIDs.ALIGNMENTID_COGO);
                }
                if (alignment == null)
                {
                    alignment = GetAlignmentShape(AlignmentIDs.ALIGNMENTID_COVERAGE);
                }
                if (alignment == null)
                {
                    // With no alignment to follow, rotation is turned off and the method stops.
                    if (m_Transformer.IsRotating())
                        m_Transformer.SetRotation(false);
                    return;
                }

                if (!loc.IsValid())
                {
                    // An invalid fix turns the view by PI with an invalid location.
                    Rotate(Math.PI, NLLocation.GetInvalidLoc(), updMap);
                }
                else
                {
                    double station;
                    double offset;
                    NLLocation pointProjected;
                    SCS900PLineSegment pLineSeg;
                    station = NLConstants.MissingValue;
                    offset = NLConstants.MissingValue;
                    // When the fix projects onto the alignment, the view follows the alignment
                    // direction at that station.
                    if (alignment.StationOffsetOfPoint(loc, out station, out offset, out pointProjected, out pLineSeg))
                    {
                        NLLocation locBeforeProj, locAfterProj;
                        double dDeltaX, dDeltaY;
                        alignment.GetStationAndOffsetLocations(station, 0, 0, true, out locBeforeProj, out locAfterProj, out dDeltaX, out dDeltaY);
                        // The direction comes from the deltas at the station plus PI/2, then
                        // becomes PI/2 minus that value after grid adjustment; AlignmentCW adds PI
                        // so the view is turned the other way round.
                        double angle = NLMath.RobustAtan2(dDeltaY, dDeltaX);
                        angle = angle + NLMath.PI_DIV_2;
                        if (NLConstants.IsMissingValue(angle))
                        {
                            return;
                        }
                        angle = Formatters.Instance.AdjustForGridDirection(NLMath.PI_DIV_2 - angle);
                        if (rotationVal == MapRotationTypes.AlignmentCW)
                        {
                            angle += Math.PI;
                        }
                        Rotate(angle, loc, updMap);
                        return;
                    }
                    else if (alignment.SeekStationOffsetOfPointPastEnds(loc, out station, out offset, out pointProjected))
                    {
                        // point projection past ends of alignment.
                        // stn and offset have been set
                        double brngFromEndOfAlignmentToCurrent;
                        // A station at or before StationOrigin uses the bearing between the
                        // projected point and the start of the first segment; any other station
                        // uses the end of the last segment.
                        if (station <= alignment.StationOrigin)
                        {
                            pointProjected.Inverse(alignment.FirstSegment.V1, out brngFromEndOfAlignmentToCurrent);
                        }
                        else
                        {
                            alignment.LastSegment.V2.Inverse(pointProjected, out brngFromEndOfAlignmentToCurrent);
                        }
                        if (NLConstants.IsMissingValue(brngFromEndOfAlignmentToCurrent))
                        {
                            return;
                        }
                        // The same PI/2-minus conversion and AlignmentCW half turn apply as on the
                        // alignment itself.
                        brngFromEndOfAlignmentToCurrent = Formatters.Instance.AdjustForGridDirection(NLMath.PI_DIV_2 - brngFromEndOfAlignmentToCurrent);
                        if (rotationVal == MapRotationTypes.AlignmentCW)
                        {
                            brngFromEndOfAlignmentToCurrent += Math.PI;
                        }
                        Rotate(brngFromEndOfAlignmentToCurrent, loc, updMap);
                        return;
                    }
                }
            }

            // Reached only when no alignment type is chosen, or when an alignment type is chosen
            // but the fix projected neither onto nor past the alignment; only GPSTrack acts on it.
            if (rotationVal == MapRotationTypes.GPSTrack)
            {
                if (!loc.IsValid())
                    return;
                // The first valid fix only sets the anchor; rotation starts with a later fix.
                if (!m_LastRotateLocation.IsValid())
                {
                    m_LastRotateLocation = loc;
                    return;
                }
                double dBearing;
                loc.Inverse(m_LastRotateLocation, out dBearing);
                if (NLConstants.IsMissingValue(dBearing))
                    return;
                dBearing = Formatters.Instance.AdjustForGridDirection(NLMath.PI_DIV_2 - dBearing);
                // The view turns only after moving more than 0.75 from the anchor, and the anchor
                // then moves to this fix, so small movements below that value never turn the view.
                if (m_LastRotateLocation.Inverse(loc) > 0.75)
                {
                    m_LastRotateLocation = loc;
                }
                else
                    return;
                Rotate(dBearing, loc, updMap);
            }
        }

        public void SetGuideArrow(NLLocation loc, double tsCurrentHA, double tsTargetHA)
        {
            bool bInvalidate = false;
            // A new location, or an unchanged location with a different target HA, forces a
            // redraw.
            if (!NLLocation.IsEqual(m_GuideArrowLoc, loc))
            {
                bInvalidate = true;
            }
            else
            {
                bInvalidate = !NLMath.IsSameAngle(m_dTsTargetHA, tsTargetHA);
            }
            // Null is stored as an invalid location so ComputeGuideArrowAzimuth and the drawer can
            // test IsValid.
            m_GuideArrowLoc = loc == null ? NLLocation.GetInvalidLoc() : loc;
            m_dTsTargetHA = tsTargetHA;
            // Five arcseconds in radians: 5/3600 degrees times PI/180, about 2.42e-5.
            const double TOLERANCE_GUIDEARROW = 5.0 / 3600 * (Math.PI / 180.0);
            // Current HA changes within the tolerance are ignored and the old stored value is
            // kept, unless a redraw is already due.
            if (bInvalidate || !NLMath.IsSameAngle(m_dTsCurrentHA, tsCurrentHA, TOLERANCE_GUIDEARROW))
            {
                m_dTsCurrentHA = tsCurrentHA;
                bInvalidate = true;
            }
            // The arrow azimuth is derived from positions only when no target HA is given; with a
            // target HA the cached azimuth is left unchanged.
            if (NLConstants.IsMissingValue(m_dTsTargetHA))
            {
                double dAzimuth = ComputeGuideArrowAzimuth();
                if (bInvalidate || !NLMath.IsSameAngle(m_dGuideArrowAzimuth, dAzimuth, TOLERANCE_GUIDEARROW))
                {
                    m_dGuideArrowAzimuth = dAzimuth;
                    bInvalidate = true;
                }
            }
            // Every qualifying change repaints the whole map with an empty rectangle.
            if (bInvalidate)
                UpdateScreen(new Rectangle(), true);
        }

        public double ComputeGuideArrowAzimuth()
        {
            // Needs both the arrow target and the current location to be valid, and the GPS
            // heading to be known; otherwise the result is MissingValue.
            if (m_GuideArrowLoc == null || m_CurrentLocation == null || !m_GuideArrowLoc.IsValid() || !m_CurrentLocation.IsValid())
                return NLConstants.MissingValue;
            double dAzimuth;
            m_GuideArrowLoc.Inverse(m_CurrentLocation, out dAzimuth);
            if (NLConstants.IsMissingValue(dAzimuth) || NLConstants.IsMissingValue(m_dGpsRotation))
                return NLConstants.MissingValue;
            // Unlike SetCurrentLocation, grid adjustment is applied before the PI/2 conversion;
            // the result is relative to the GPS heading, e.g. an adjusted bearing of 0 with
            // m_dGpsRotation of PI/2 gives PI/2 minus 0 minus PI/2, so 0 after Mod2PI.
            dAzimuth = Formatters.Instance.AdjustForGridDirection(dAzimuth);
            dAzimuth = NLMath.PI_DIV_2 - dAzimuth;
            return NLMath.Mod2PI(dAzimuth - m_dGpsRotation);
        }
    }
}
