/*
 * Builds a gridded coverage map over the current map view, colouring each cell by measured
 * elevation, by cut/fill beyond tolerance, or by a cut/fill surface supplied by a
 * CoverageMapManager. OnExecute runs CheckConditions, which picks the coverage type and captures
 * the map and transformer, then ComputeCoverageMap, which sizes a grid-aligned extent and fills
 * the shared GCCoverageMapCache through AddValuePoint. Cells are stored column-major at X *
 * mHeight + Y. OnFinish then hands the extents, grid size, dimensions and elevation range from
 * that run to the map, records the design name and clears the elevation-update flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Data.DataManagement;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// A command to compute the coverage map.
    /// </summary>
    class CoverageMapCommand : SynchronousCommand
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="task"></param>
        public CoverageMapCommand(WorkflowPanelTask task)
            : base(task)
        {
            // Created unsignaled; CheckConditions resets it before every computation.
            mEvent = new NLManualResetEvent(false);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Checks to see if prerequisites met
        /// and compute the coverage map.
        /// </summary>
        /// <returns></returns>
        protected override bool OnExecute()
        {
            // A missing map or transformer stops the command before any grid work or cache
            // clearing.
            if (!CheckConditions())
                return false;

            ComputeCoverageMap();
            
            return true;
        }

        /// <summary>
        /// This method is used to clean up the command.  
        /// This method is the counter part of <seealso cref="OnExecute()"/>.
        /// </summary>
        /// <returns>Always returns True.</returns>
        protected override bool OnFinish()
        {
            if (mMessage != null)
            {
                // Any message held in mMessage is shown before the map is updated.
                ShowErrorMessage(mMessage);
            }

            // These values come from the last ComputeCoverageMap pass, so an early return there
            // (empty extents, oversized grid) still reaches the map with whatever was set before
            // the return.
            IGCCoverageMapParameters cmParams =
                new CoverageMapParameters(mCoverageType, mExtents, mGridSize, mWidth,
                    mHeight, mLowElevation, mHighElevation);
            m_theCoverageMap.SetCoverageMap(cmParams);

            // The design name recorded for the computed map is the working alignment name for a
            // road design, the surface design name otherwise, and empty when there is no alignment
            // or no design surface.
            if (MainMapClass.theShapeObjectDB.GetDesignSurface() != null)
            {
                if (MainMapClass.theShapeObjectDB.GetDesignSurface().IsRoad())
                {
                    if (MainMapClass.theShapeObjectDB.GetWorkingAlignment() != null)
                        SetParamValue(MapOptionArgs.CVMap_LastComputedDesignName, NLSmartString.FromFixedText(MainMapClass.theShapeObjectDB.GetWorkingAlignment().Name));
                    else
                        SetParamValue(MapOptionArgs.CVMap_LastComputedDesignName, NLSmartString.Empty);
                }
                else
                {
                    SetParamValue(MapOptionArgs.CVMap_LastComputedDesignName, NLSmartString.FromFixedText(MainMapClass.theShapeObjectDB.GetDesignSurface().GetDesignName()));
                }
            }
            else  //Design surface or Road doesn't load, then set the value to empty
            {
                SetParamValue(MapOptionArgs.CVMap_LastComputedDesignName, NLSmartString.Empty);
            }

            // Cleared here because ComputeCoverageMap has already refreshed design elevations when
            // the flag was set.
            SetBoolParamValue(MapOptionArgs.CVMap_NeedUpdateElevation, false);

            BlueBerryHintManager.GetInstance().SetHint((int)TDataHint.eGCDataHint_DataChanged, null, null);
            return true;
        }

        #endregion

        #region Other private methods

        /// <summary>
        /// Checks to see if there are any conditions not met to compute the coverage map.
        /// </summary>
        /// <returns>True if all conditions are met, otherwise False</returns>
        protected virtual bool CheckConditions()
        {
            // Clears any message left over from an earlier execution of this command.
            mMessage = null;
            m_theCoverageMap = Args.GetData(MeasurementScreenId) as IGCAlignmentBasedMap;
            if (m_theCoverageMap == null)
            {
                return false;
            }

            m_theMapTransformer = m_theCoverageMap.GetFullExtentTransformer();
            if (m_theMapTransformer == null)
            {
                return false;
            }
            UpdateWaitMessageBox(Resources.SCS900Strings.Msg_ComputeCoverageMap);
            mGridSize = MeasurementSettingBaseArgs.GridSize.DoubleValue;

            // The checks run in priority order, so with several options on, cut/fill wins over
            // elevation, which wins over cut/fill surface. Only the surface type creates a
            // CoverageMapManager.
            if (MapOptionArgs.ShowCutFillGrid.BoolValue)
                mCoverageType = eCoverageType.eCutFill;
            else if (MapOptionArgs.ShowElevGrid.BoolValue)
                mCoverageType = eCoverageType.eElevation;
            else if (MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue)
            {
                mCoverageType = eCoverageType.eCutFillSurface;
                m_theCoverMapMgr = new CoverageMapManager(GCDocumentManager.Instance.Application,
                MainMapClass.theShapeObjectDB.GetDesignSurface(), MainMapClass.theShapeObjectDB.GetSecondDesignSurface(),
                MainMapClass.theShapeObjectDB);
            }
            else
                mCoverageType = eCoverageType.eNone;

            mEvent.Reset();
            // Any coverage map already on the map is cancelled before the cache is rebuilt.
            m_theCoverageMap.CancelCoverageMap();
            BlueBerryHintManager.GetInstance().SetHint((int)TDataHint.eGCDataHint_Show, null, null);

            // Cut/fill needs design elevations per point. With an empty elevation cache, the flag
            // is forced on so ComputeCoverageMap calls UpdateDesignElevations and
            // GetDesignElevationAtPoint samples the surfaces.
            if (mCoverageType == eCoverageType.eCutFill
                && !MapOptionArgs.CVMap_NeedUpdateElevation.BoolValue
                && MainMapClass.theShapeObjectDB.GetDesignElevationCacheCount() == 0)
            {
                SetBoolParamValue(MapOptionArgs.CVMap_NeedUpdateElevation, true);
            }
            return true;
        }

        /// <summary>
        /// Computes the coverage map.
        /// </summary>
        private void ComputeCoverageMap()
        {
            // With no grid option selected, nothing is computed and the fields keep their previous
            // values.
            if (mCoverageType == eCoverageType.eNone)
                return;

            mExtents = new NLExtents();
            mWidth = 0;
            mHeight = 0;
            mHighElevation = double.MinValue;
            mLowElevation = double.MaxValue;
            List<IGCPoint> gcPoints = new List<IGCPoint>();

            // Measured points set the extents in view coordinates and the elevation range; only 3D
            // points count. The surface type takes its extents from the manager instead.
            if (mCoverageType != eCoverageType.eCutFillSurface)
            {
                gcPoints = GetAllMeasurePoints().ToList();
                for (int i = 0; i < gcPoints.Count; i++)
                {
                    IGCPoint iPoint = gcPoints[i];
                    if (iPoint.Location.Is3d())
                    {
                        mHighElevation = Math.Max(mHighElevation, iPoint.Location.z);
                        mLowElevation = Math.Min(mLowElevation, iPoint.Location.z);
                        NLLocation viewXY;
                        m_theMapTransformer.WorldToView(iPoint.Location, out viewXY);
                        mExtents.AddPoint(viewXY);
                    }
                }
            }
            else
            {
                if (m_theCoverMapMgr == null)
                    return;
                mExtents = m_theCoverMapMgr.GetABSurfaceExtents();
            }

            if (mExtents.IsEmpty())
                return;

            // The extents are snapped outward to whole grid cells. Example with grid 10: left 23.4
            // becomes 20, right 57.1 becomes 60, top 81 becomes 90 and bottom 12 becomes 10. The
            // top is rounded up and the bottom down, so the top is expected to be the larger y
            // value.
            mExtents.AdjustBorder(0.25);
            if (mCoverageType != eCoverageType.eCutFillSurface)
            {
                mExtents.m_dLeft = Math.Floor(mExtents.m_dLeft / mGridSize) * mGridSize;
                mExtents.m_dRight = Math.Ceiling(mExtents.m_dRight / mGridSize) * mGridSize;
                mExtents.m_dTop = Math.Ceiling(mExtents.m_dTop / mGridSize) * mGridSize;
                mExtents.m_dBottom = Math.Floor(mExtents.m_dBottom / mGridSize) * mGridSize;
            }

            // One extra cell covers the closing edge. A snapped width of 40 with grid 10 gives
            // 40/10 + 1 = 5 columns.
            mWidth = (int)(mExtents.Width / mGridSize) + 1;
            mHeight = (int)(mExtents.Height / mGridSize) + 1;
            // The cache is cleared before the size check, so an oversized grid leaves it empty.
            // For example, 1000 by 700 cells is 700000, which is over the 600000 limit. Only the
            // surface type warns the user about this.
            GCCoverageMapCache.Cache.Clear();
            if ((double)mWidth * (double)mHeight > 600000)
            {
                if (mCoverageType == eCoverageType.eCutFillSurface)
                    ShowInfoMessage(Resources.SCS900Strings.Warn_CoverageGridTooLarge);
                return;
            }

            if (MapOptionArgs.CVMap_NeedUpdateElevation.BoolValue)
            {
                MainMapClass.theShapeObjectDB.UpdateDesignElevations();
            }

            if (mCoverageType == eCoverageType.eCutFillSurface)
            {
                // For the surface type, the points to plot are generated by the manager over the
                // final extents and grid.
                gcPoints = m_theCoverMapMgr.GetPoints(mExtents, mWidth, mHeight, mGridSize);
            }

            for (int idx = 0; idx < gcPoints.Count; ++idx)
            {
                IGCPoint gcPoint = gcPoints[idx];
                if (gcPoint.Location.Is3d())
                {
                    AddValuePoint(gcPoints[idx]);
                }
            }
        }

        /// <summary>
        /// Get the design elevation at the point location.
        /// </summary>
        /// <param name="point">The point in question.</param>
        /// <returns>The design elevation at the point location.</returns>
        private double GetDesignElevationAtPoint(IGCPoint point)
        {
            // The design elevation cache is checked first. A surface is sampled only when the
            // update flag is set, and the second design surface (with its offset type and offset)
            // takes precedence over the main one. A sampled value is written back into the cache
            // for the next lookup. If no lookup runs, MissingValue is returned.
            double elev = MissingValue;
            if (MainMapClass.theShapeObjectDB.GetDesignElevation(point, ref elev))
            {
                return elev;
            }

            bool needUpdateElevation = MapOptionArgs.CVMap_NeedUpdateElevation.BoolValue;
            if (needUpdateElevation)
            {
                if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().IsLoaded())
                {
                    if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().GetGradeFromSurface(point.Location,
                        (SurfaceOffsetType)MeasurementSettingWorkflowArgs.SecondSurfaceOffsetType.IntValue,
                        MeasurementSettingWorkflowArgs.SecondSurfaceOffset.DoubleValue, ref elev))
                    {
                        MainMapClass.theShapeObjectDB.SetDesignElevation(point, elev);
                    }
                }
                else if (MainMapClass.theShapeObjectDB.GetDesignSurface().IsLoaded())
                {
                    if (MainMapClass.theShapeObjectDB.GetDesignSurface().GetGradeFromSurface(point.Location, ref elev))
                    {
                        MainMapClass.theShapeObjectDB.SetDesignElevation(point, elev);
                    }
                }
            }

            return elev;
        }

        /// <summary>
        /// Adds a point to the coverage map.
        /// </summary>
        /// <param name="point">The point being added.</param>
        private void AddValuePoint(IGCPoint point)
        {
            NLLocation viewXY;
            double cutFillValue;
            double deltaValue = MissingValue;

            // Cut/fill cannot be computed without a design surface, so such points are skipped.
            if (mCoverageType == eCoverageType.eCutFill)
            {
                if (MainMapClass.theShapeObjectDB.GetDesignSurface() == null)
                    return;
            }

            if (!m_theMapTransformer.WorldToView(point.Location, out viewXY))
            {
                return;
            }

            // Points whose cell falls outside 0..mWidth-1 or 0..mHeight-1 are dropped. Floor in
            // GetCoverageRowCol makes points left of or above the extents negative.
            System.Drawing.Point pt = GetCoverageRowCol(viewXY);
            if (pt.X < 0)
                return;

            if (pt.Y < 0)
                return;

            if (pt.X >= mWidth)
                return;

            if (pt.Y >= mHeight)
                return;

            if (mCoverageType == eCoverageType.eElevation)
            {
                // Elevation cells hold the raw z of the last point that lands in them. Example
                // with mHeight 5: cell (2,3) is stored at index 2*5+3 = 13.
                GCCoverageMapCache.Cache[pt.X * mHeight + pt.Y] = point.Location.z;
                return;
            }

            if (mCoverageType == eCoverageType.eCutFillSurface)
            {
                GCCoverageMapCache.Cache[pt.X * mHeight + pt.Y] = point.Location.z;
                return;
            }

            if (mCoverageType != eCoverageType.eCutFill)
                return;

            // Points with no design elevation do not touch the cell.
            double designElevationAtPoint = GetDesignElevationAtPoint(point);
            if (designElevationAtPoint == MissingValue)
                return;

            double pointValue = MissingValue;
            GetValuePoint(pt.X, pt.Y, ref pointValue);
            cutFillValue = NLMath.ComputeCutFill(designElevationAtPoint, point.Location.z);
            if (NLConstants.IsMissingValue(cutFillValue))
                return;

            // The stored value is the signed distance beyond tolerance, or 0 inside it. Example:
            // low tolerance 0.05 and cut/fill -0.08 give -(0.08 - 0.05) = -0.03. High tolerance
            // 0.05 and cut/fill 0.12 give 0.07.
            int toleranceResult = IsInCutFillTolerance(cutFillValue);
            if (toleranceResult != 0)
            {
                if (toleranceResult < 0)
                    deltaValue = -(Math.Abs(cutFillValue) - MeasurementSettingWorkflowArgs.LowTolerance.DoubleValue);
                else
                    deltaValue = cutFillValue - MeasurementSettingWorkflowArgs.HighTolerance.DoubleValue;
            }
            else
            {
                deltaValue = 0;
            }

            // An empty cell (MissingValue) takes the first delta. After that, a cell is only
            // overwritten by a delta of larger magnitude, so each cell keeps its worst
            // out-of-tolerance point.
            if (pointValue == MissingValue)
            {
                GCCoverageMapCache.Cache[pt.X * mHeight + pt.Y] = deltaValue;
                return;
            }

            if (Math.Abs(deltaValue) > Math.Abs(pointValue))
            {
                GCCoverageMapCache.Cache[pt.X * mHeight + pt.Y] = deltaValue;
            }
        }

        /// <summary>
        /// Gets the value of the point on the map.
        /// </summary>
        /// <param name="x">The x-value of the point on the map.</param>
        /// <param name="y">The y-value of the point on the map.</param>
        /// <param name="value">The value returned on the map.</param>
        /// <returns>False if the point is outside the map else returns True.</returns>
        private bool GetValuePoint(int x, int y, ref double value)
        {
            // Bounds checks match those in AddValuePoint, so the index X * mHeight + Y stays
            // inside the grid.
            if (x < 0)
                return false;
            if (y < 0)
                return false;
            if (x >= mWidth)
                return false;
            if (y >= mHeight)
                return false;

            value = GCCoverageMapCache.Cache[x * mHeight + y];
            return true;
        }

        /// <summary>
        /// Gets the point.
        /// </summary>
        /// <param name="point">The location of the point.</param>
        /// <returns>The x and y for the point.</returns>
        private System.Drawing.Point GetCoverageRowCol(NLLocation point)
        {
            // Columns count rightward from the left edge and rows count downward from the top.
            // Example with grid 10, left 20, top 80 and point (47, 61): X = floor(27/10) = 2 and Y
            // = floor(19/10) = 1.
            System.Drawing.Point pt = new System.Drawing.Point();
            pt.X = (int)Math.Floor((point.x - mExtents.m_dLeft) / mGridSize);
            pt.Y = (int)Math.Floor((mExtents.m_dTop - point.y) / mGridSize);
            return pt;
        }

        /// <summary>
        /// Determines if a value is in tolerance.
        /// </summary>
        /// <param name="cutFill">The value in question.</param>
        /// <returns>0 if in tolerance, 1 if too high, -1 if too low.</returns>
        private int IsInCutFillTolerance(double cutFill)
        {
            //high range
            double highRange = MeasurementSettingWorkflowArgs.HighTolerance.DoubleValue;

            //low range
            double lowRange = MeasurementSettingWorkflowArgs.LowTolerance.DoubleValue;

            //precision
            int precision = 3;
            // Precision is 3 decimals unless the survey unit is nonzero, in which case the
            // formatter's distance precision is used.
            if (OpenWOWorkflowArgs.SurveyUnit.IntValue != 0)
                precision = Brimeto.SCS900.Framework.Converter.Formatters.Instance.DistancePrecision;
            double multiplier = Math.Pow(10, precision);

            // Negative values are compared by magnitude against the low tolerance, and zero or
            // positive values against the high tolerance. The exceedance is rounded to the
            // precision before the comparison, so an excess that rounds to zero counts as in
            // tolerance. Example with precision 3 and low 0.05: a magnitude of 0.0504 rounds to 0
            // and returns 0, while 0.0506 rounds to 0.001 and returns -1.
            if (cutFill < 0)
            {
                //check against the low range
                cutFill = Math.Abs(cutFill);
                if (cutFill < lowRange)
                    return 0;

                double compareNum = Math.Floor(Math.Abs(cutFill - lowRange) * multiplier + .5) / multiplier;
                if (compareNum >= Math.Pow(10, -precision))
                    return -1;
                return 0;
            }
            else
            {
                //check against the high range
                if (cutFill < highRange)
                    return 0;

                // Same rounding as the low branch, applied to the excess over the high tolerance.
                double compareNum = Math.Floor(Math.Abs(cutFill - highRange) * multiplier + .5) / multiplier; 

                if (compareNum >= Math.Pow(10, -precision))
                    return 1;
                return 0;
            }
        }
        #endregion

        #region Private methods (for dynamic gridding)
        /// <summary>
        /// Get all of the measure points from the ground control.
        /// </summary>
        private IEnumerable<IGCPoint> GetAllMeasurePoints()
        {
            NLExtents extents = new NLExtents();
            // Points are enumerated lazily from the shape database, queried with a fresh
            // NLExtents. A point with no data group attribute gets the default group, and only
            // measured, shot, swing and static-vector points are yielded.
            IEnumerator<IGCPoint> pointEnumerator = MainMapClass.theShapeObjectDB.GetPoints(extents).GetEnumerator();
            while (pointEnumerator.MoveNext())
            {
                object dataGroupValue = pointEnumerator.Current[PointAttributes.DataGroup];
                jobDataGroup dataGroup = dataGroupValue == null ? default(jobDataGroup) : (jobDataGroup)dataGroupValue;
                if (dataGroup != jobDataGroup.jobMeasuredPoint && dataGroup != jobDataGroup.jobShotPoint &&
                    dataGroup != jobDataGroup.jobSwingPoint && dataGroup != jobDataGroup.jobStaticVector)
                {
                    continue;
                }
                yield return pointEnumerator.Current;
            }
        }


        #endregion

        #region Private member vars

        /// <summary>
        /// Sentinel marking an empty cache cell or an unavailable design elevation. It is compared
        /// by exact equality.
        /// </summary>
        private const double MissingValue = -9.99e+27;

        NLManualResetEvent mEvent;
        NLSmartString mMessage;

        NLExtents mExtents;
        int mWidth;
        int mHeight;
        /// <summary>
        /// ComputeCoverageMap resets both bounds to MinValue/MaxValue before scanning points.
        /// </summary>
        double mHighElevation = 2.2250738585072014e-308;
        double mLowElevation = double.MaxValue;
        /// <summary>
        /// Overwritten from the measurement grid-size setting in CheckConditions before any grid
        /// math runs.
        /// </summary>
        double mGridSize = 10;
        eCoverageType mCoverageType;
        IGCAlignmentBasedMap m_theCoverageMap;
        IGCCoverageMapManager m_theCoverMapMgr;
        IGCMapTransformer m_theMapTransformer;
        #endregion

        /// <summary>
        /// The cancel button is reported hidden, yet cancel is reported enabled below.
        /// </summary>
        public override bool HideCancelButton
        {
            get
            {
                return true;
            }
        }

        public override bool IsCancelEnabled
        {
            get
            {
                return true;
            }
        }
    }    
}
