/*
 * Renders a coverage map on a background worker thread. Measured and setup points are binned into
 * a square grid in view coordinates, each cell gets an elevation, a depth or a cut/fill amount
 * beyond tolerance, and blocks of cells are painted with colored brushes into an off-screen
 * bitmap. Cell values live in the shared GCCoverageMapCache, indexed column-major as column *
 * m_iCoverageHeight + row, while grid geometry lives in this object's fields; ComputeCoverage, or
 * SetCoverageMap with parameters, must set both before drawing reads any cell. SetWindowControl
 * sizes the bitmap, StartDraw supplies the transformer and command task and starts the worker, and
 * OutputToDeviceContext copies the result onto the map. A cancelled computation keeps its point
 * list and index so the next pass resumes, and DrawPointImmediately folds single new points in
 * without a full recompute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SCS900MapUnmanaged;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework.Converter;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Worker task that owns the bitmap buffer, the brushes and the grid geometry. The entry points
    /// that swap the transformer, change coverage settings or resize the bitmap call Cancel before
    /// touching these fields, so a running pass stops before its inputs change underneath it.
    /// </summary>
    public class GCCoverageDrawTask : BlueBerryThreadOnceTask, IDisposable, IMapDrawTask, IBlueBerryTaskWithCancelRequest
    {
        /// <summary>
        /// Converts world to view, view to device and device to view. It is set by StartDraw or
        /// SetTransformer and must be set before ComputeCoverage, UpdateCoverageValue or
        /// AddPointImmediately run, because they call it directly.
        /// </summary>
        protected IGCMapTransformer _transformer = null;
        /// <summary>
        /// Receives dirty rectangles for the window and is started after this task. Most uses check
        /// it for null first.
        /// </summary>
        protected GCMapDrawCommandTask _commandTask = null;
        protected IGCUIControl _control = null;
        /// <summary>
        /// True while the grid in GCCoverageMapCache has to be built or rebuilt. ThreadExecute then
        /// runs ComputeCoverage before drawing, and DrawCoverageRectangleAtLocation draws nothing
        /// until the flag is false again.
        /// </summary>
        protected bool _HasNotFinishComputingCoverage = false;

        protected eCoverageType m_eCoverageType = eCoverageType.eCoverageTypeNone;          // Type of coverage
        protected int m_iCoverageWidth = 0;			// width of cut/fill covergae (in squares)
        protected int m_iCoverageHeight = 0;			// height of cut/fill covergae (in squares)
        protected double m_dHighElev;		// highest elevation in record set
        protected double m_dLowElev;		// lowest elevation in record set
        protected int m_iNumRows = 0;				// number of rows max in display
        protected int m_iNumCols = 0;				// number of cols max in display
        protected int m_iCovPerSquare = 0;			// number of coverage squares per grid (centered at lower right)
        /// <summary>
        /// Color ramp of m_iElevIntervalCount + 1 brushes built in the constructor. Index 0 is also
        /// the fallback for elevations that fall outside the ramp.
        /// </summary>
        protected Brush[] m_ElevationBrushes = null;

        protected List<IGCPoint> _listOfPoints = null;

        protected GCMapTaskStartChecker _mapActiveChecker;

        protected GCMap _map = null;

        private bool _IsCoverageMapFromParameters = false;

        /// <summary>
        /// Points still waiting to be processed by ComputeCoverage. Null means the next computation
        /// starts from setup, which resets extents, grid size and cache. Non-null means a cancelled
        /// run resumes at CurrentCoveragePointIndex. The setters null it to force a full restart.
        /// </summary>
        protected List<IGCPoint> CachedCoveragePoints = null;
        protected int CurrentCoveragePointIndex = 0;

        public GCCoverageDrawTask(GCMap map)
        {
            _map = map;
            _mapActiveChecker = new GCMapTaskStartChecker(_map);

            // Field initializers run before this body, so m_iElevIntervalCount is already 12 here
            // and 13 brushes are made. Green falls from 255 to 0 and blue from 255 toward about
            // 128 as i rises. For example, i = 6 gives (0, 128, 192).
            m_ElevationBrushes = new SolidBrush[m_iElevIntervalCount + 1];
            for (int i = 0; i <= m_iElevIntervalCount; i++)
            {
                int r;
                int g;

                int iValue = 255 - (int)(255.0 / m_iElevIntervalCount * i);
                r = 0;
                g = iValue;
                iValue = 255 - (int)(127.0 / m_iElevIntervalCount * i);
                int b = iValue;
                m_ElevationBrushes[i] = new SolidBrush(Color.FromArgb(r, g, b));
            }
        }

        public IGCMapGraphicDrawer GraphicDrawer => _graphicDrawer;

        /// <summary>
        /// Off-screen bitmap the worker paints into. It is null after ResetBuffer or Dispose;
        /// Start, ThreadExecute and OutputToDeviceContext then do nothing until StartDraw,
        /// Recompute or SetWindowControl creates a new one.
        /// </summary>
        protected NativeBackgroundBitmap _bitmapBuffer = new NativeBackgroundBitmap();
        /// <summary>
        /// Only Width and Height are ever set, by SetWindowControl. The rectangle serves as the
        /// full-window update area and sizes the pixel grid in ThreadExecute.
        /// </summary>
        protected Rectangle _deviceRect = new Rectangle();
        /// <summary>
        /// Screen cell size in pixels. ThreadExecute measures how many view units this many pixels
        /// span and uses that to choose m_iCovPerSquare.
        /// </summary>
        protected int m_iGridSize = 5;
        protected int m_iElevIntervalCount = 12;

        protected Brimeto.Notelib.NLExtents m_CoverageExtents = new Brimeto.Notelib.NLExtents();				// boundaries of the cut/fill coverage
        protected double m_dCoverageSize = 10.0;						// size of the cut/fill display squares

        protected Brush m_cutBrush = new SolidBrush(MainMapClass.theMaps.ColorCoverageCutBg);
        protected Brush m_cutBrushInterval1 = new SolidBrush(MainMapClass.theMaps.ColorCoverageCutInterval1);
        protected Brush m_cutBrushInterval2 = new SolidBrush(MainMapClass.theMaps.ColorCoverageCutInterval2);
        protected Brush m_cutBrushInterval3 = new SolidBrush(MainMapClass.theMaps.ColorCoverageCutInterval3);
        protected Brush m_fillBrush = new SolidBrush(MainMapClass.theMaps.ColorCoverageFillBg);
        protected Brush m_fillBrushInterval1 = new SolidBrush(MainMapClass.theMaps.ColorCoverageFillInterval1);
        protected Brush m_fillBrushInterval2 = new SolidBrush(MainMapClass.theMaps.ColorCoverageFillInterval2);
        protected Brush m_fillBrushInterval3 = new SolidBrush(MainMapClass.theMaps.ColorCoverageFillInterval3);
        protected Brush m_inToleranceBrush = new SolidBrush(Color.FromArgb(0, 128, 0));
        protected Brush m_indeterminateBrush = new SolidBrush(Color.Gray);

        protected int maxCalculatedPoints = 200;
        /// <summary>
        /// ThreadExecute checks for cancel and pause requests after this many filled blocks, so a
        /// long redraw can be interrupted.
        /// </summary>
        protected int maxDrawnGrids = 200;

        //Flag to indicate whether this task is being executed in the Detail config mode
        protected bool m_bInDetailMode = false;

        /// <summary>
        /// Holds temporary per-point drawing operations queued by AddPointImmediately.
        /// OutputToDeviceContext replays them onto the bitmap on the caller's thread, and Start
        /// discards them before a full redraw.
        /// </summary>
        protected GCMapGraphicDrawer _graphicDrawer = new GCMapGraphicDrawer();

        /// <summary>
        /// Frees the native bitmap and every brush this object created: the elevation ramp plus the
        /// ten fixed cut, fill, in-tolerance and indeterminate brushes. The brush fields keep their
        /// references afterwards, so nothing may draw once disposal has run.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (_bitmapBuffer != null)
                {
                    _bitmapBuffer.Dispose();
                    _bitmapBuffer = null;
                }
                foreach (Brush brush in m_ElevationBrushes.Concat(new Brush[] { m_cutBrush, m_cutBrushInterval1, m_cutBrushInterval2, m_cutBrushInterval3,
                    m_fillBrush, m_fillBrushInterval1, m_fillBrushInterval2, m_fillBrushInterval3, m_inToleranceBrush, m_indeterminateBrush }))
                {
                    brush.Dispose();
                }
            }
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Detail mode only sets a flag. ThreadExecute checks it once at the start of each pass, so
        /// a pass that is already running finishes normally.
        /// </summary>
        public void EnterDetailMode()
        {
            m_bInDetailMode = true;
        }
        public void LeaveDetailMode()
        {
            m_bInDetailMode = false;
        }
        public bool IsInDetailMode()
        {
            return m_bInDetailMode;
        }
        /// <summary>
        /// Reports the task as short and uninterruptable. OnStarting requests the matching lock
        /// type on the shape database resource.
        /// </summary>
        public bool IsShortUninterruptableTask()
        {
            return true;
        }

        /// <summary>
        /// Drops the bitmap. Until a new one is created, Start, ThreadExecute and
        /// OutputToDeviceContext return without drawing.
        /// </summary>
        public void ResetBuffer()
        {
            if (_bitmapBuffer != null)
            {
                _bitmapBuffer.Dispose();
                _bitmapBuffer = null;
            }
        }

        /// <summary>
        /// Yields the points used to build the grid. It asks the shape database for points with a
        /// freshly constructed NLExtents and keeps only those whose DataGroup is measured points or
        /// one of the three setup groups. A missing attribute becomes group 0 and goes through the
        /// same filter. AddPointImmediately accepts the same four groups, so live points and
        /// recomputed points are treated alike.
        /// </summary>
        IEnumerable<IGCPoint> GetPointsFromDataBase()
        {
            NLExtents extents = new NLExtents();

            // The query result is materialized once, so filtering walks a fixed list even though
            // this method yields lazily.
            List<IGCPoint> listOfPoints = MainMapClass.theShapeObjectDB.GetPoints(extents).ToList();

            for (int i = 0; i < listOfPoints.Count; i++)
            {
                var dataGroup = listOfPoints[i][PointAttributes.DataGroup];
                jobDataGroup pointType = dataGroup == null ? 0 : (jobDataGroup)dataGroup;

                switch (pointType)
                {
                    case jobDataGroup.tbmMeasuredPoints:
                    case jobDataGroup.tbmLocalSetupPoints:
                    case jobDataGroup.tbmGCSetupPoints:
                    case jobDataGroup.tbmGPSSetupPoints:
                        yield return listOfPoints[i];
                        break;
                    default:
                        continue;
                }
            }
        }

		/// <summary>
		/// Before the worker runs, a permanent lock of the background short-uninterruptable kind is
		/// requested on the shape database resource. The worker reads points and design elevations
		/// from that same database.
		/// </summary>
		public override void OnStarting()
		{
			Locks.SetPermanentLockRequest(MainMapClass.theShapeObjectDB.GetResourceLockId(), TasksOnBlueBerryResource.ResourceLockType.BackgroundAllShortUninterruptableTask);
		}

        /// <summary>
        /// Restarts the worker on a clean bitmap. Cancel comes first so the previous pass stops
        /// before the buffer is erased. The map checker may refuse to start now;
        /// OutputToDeviceContext restarts the task once the map is active again.
        /// </summary>
        public override void Start()
        {
            Cancel();

            if (!_mapActiveChecker.StartNow())
            {
                return;
            }

            if (_bitmapBuffer == null)
            {
                return;
            }

            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
            {
                return;
            }
			
			_bitmapBuffer.Erase();
			
            // A fresh computation, with no cached points, starts from an empty grid. A resumed one
            // keeps the cells already written so processing can continue at
            // CurrentCoveragePointIndex.
            if (_HasNotFinishComputingCoverage)
            {
                if (CachedCoveragePoints == null)
                {
                    GCCoverageMapCache.Cache.Clear();
                }
            }
            // Per-point temporary operations are dropped because the full pass repaints every cell
            // from the cache.
            _graphicDrawer.RemoveTemporaryDrawingOperations();

            base.Start();

            // The command task is started after the worker so it can pick up rectangles the worker
            // queues.
            if (_commandTask != null)
            {
                _commandTask.Start();
            }
        }

        public eCoverageType GetCoverageType()
        {
            return this.m_eCoverageType;
        }

        /// <summary>
        /// Shorthand without forcing a refresh: if the type and cell size are unchanged, the call
        /// does nothing.
        /// </summary>
        public void SetCoverageMap(eCoverageType coverageType, double dCoverageSize, bool bRecomputeCoverageMap)
        {
            SetCoverageMap(coverageType, dCoverageSize, bRecomputeCoverageMap, false);
        }

        /// <summary>
        /// Changing the coverage type or cell size invalidates the grid. CachedCoveragePoints is
        /// nulled so ComputeCoverage rebuilds extents, and bRecomputeCoverageMap decides whether
        /// the next pass computes at all. With the same type and size and bForceRefresh false, the
        /// call does nothing.
        /// </summary>
        public void SetCoverageMap(eCoverageType coverageType, double dCoverageSize, bool bRecomputeCoverageMap, bool bForceRefresh)
        {
            if (this.m_eCoverageType == coverageType &&
                this.m_dCoverageSize == dCoverageSize &&
                bForceRefresh == false)
            {
                return;
            }

            Cancel();
            this.m_eCoverageType = coverageType;
            this.m_dCoverageSize = dCoverageSize;
            this._HasNotFinishComputingCoverage = bRecomputeCoverageMap;
            CachedCoveragePoints = null;

            // For a real coverage type, the task is left cancelled here, and computing and drawing
            // wait for the next Start, StartDraw or Recompute. Only switching to None erases the
            // bitmap and restarts. That leaves the map blank, because both ComputeCoverage and
            // ThreadExecute stop early for None.
            if (this.m_eCoverageType != eCoverageType.eCoverageTypeNone)
            {
                return;
            }

            if (_bitmapBuffer != null)
            {
                if (_bitmapBuffer.GetHDC() != IntPtr.Zero)
                {
                    _bitmapBuffer.Erase();
                }
            }

            base.Start();

            if (_commandTask != null)
            {
                _commandTask.Start();
            }
        }

        /// <summary>
        /// Installs a grid described by the parameters: extents, elevation range, width, height and
        /// cell size. It clears the recompute flag, so ThreadExecute draws whatever
        /// GCCoverageMapCache already holds instead of computing. _IsCoverageMapFromParameters then
        /// stops UpdateCoverageValue from deriving missing design elevations from the loaded
        /// surfaces.
        /// </summary>
        public void SetCoverageMap(IGCCoverageMapParameters coverageMap)
        {
            Cancel();
            this.m_eCoverageType = coverageMap.CoverageType;
            this.m_CoverageExtents = coverageMap.Extents;
            this.m_dLowElev = coverageMap.LowElevation;
            this.m_dHighElev = coverageMap.HighElevation;
            this.m_iCoverageWidth = coverageMap.Width;
            this.m_iCoverageHeight = coverageMap.Height;
            this.m_dCoverageSize = coverageMap.Size;
            CachedCoveragePoints = null;

            _HasNotFinishComputingCoverage = false;
            this._IsCoverageMapFromParameters = true;

            if (_bitmapBuffer != null)
            {
                if (_bitmapBuffer.GetHDC() != IntPtr.Zero)
                {
                    _bitmapBuffer.Erase();
                }
            }

            base.Start();

            if (_commandTask != null)
            {
                _commandTask.Start();
            }
        }

        /// <summary>
        /// Hands over the transformer and the command task, recreates the bitmap if ResetBuffer
        /// dropped it, and starts a pass. Start cancels again, which does no harm after the Cancel
        /// here.
        /// </summary>
        public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
        {
            Cancel();
            _transformer = transformer;
            _commandTask = commandTask;
            if (_bitmapBuffer == null)
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }

            Start();
        }

        /// <summary>
        /// Composites the coverage layer onto the caller's bitmap and replays any queued per-point
        /// operations.
        /// </summary>
        public void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap)
        {
            // If the map was inactive when Start ran, the checker reports it here. The whole
            // window is then queued for update and the worker restarts instead of the stale buffer
            // being copied.
            if (_mapActiveChecker.RestartAfterMapActivated())
            {
                if (_commandTask != null)
                {
                    _commandTask.AddUpdateRectangle(_deviceRect);
                }
                Start();
                return;
            }

            // Nothing to show: the grid has no cells and no per-point operations are queued.
            if (GCCoverageMapCache.Cache.IsEmpty() && _graphicDrawer.IsEmpty())
            {
                return;
            }

            if (_bitmapBuffer == null)
            {
                return;
            }

            // Per-point operations paint straight into the buffer on this thread, on top of
            // whatever the worker drew last.
            if (!_graphicDrawer.IsEmpty())
            {
                _graphicDrawer.SetDeviceContext(_bitmapBuffer.GetHDC());
                _graphicDrawer.SetTransformer(_transformer, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight());
                _graphicDrawer.SetupDrawing();
                _graphicDrawer.Draw();
                _graphicDrawer.FinishDrawing();
            }

            // The buffer's background color, set in SetWindowControl to the landscape color, acts
            // as the transparent key. Only painted cells cover the target.
            backgroundBitmap.TransparentBlt(
                0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(), _bitmapBuffer.GetHDC(),
                0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(),
                _bitmapBuffer.GetBackgroundColor());
		}

        /// <summary>
        /// Rebuilds the bitmap only when the window size or the buffer margins change. The bitmap
        /// is larger than the window by a margin on each side; for example, 640 x 480 with margins
        /// 32 and 24 gives 704 x 528. Otherwise only the control reference changes and the existing
        /// drawing is kept.
        /// </summary>
        public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
        {
            if (_bitmapBuffer == null || _deviceRect.Width != width ||
                _deviceRect.Height != height || _bitmapBuffer.GetWidth() != width + iBufferX * 2
                || _bitmapBuffer.GetHeight() != (height + iBufferY * 2))
            {
                Cancel();
                _control = mapControl;
                if (_bitmapBuffer == null)
                {
                    _bitmapBuffer = new NativeBackgroundBitmap();
                }
                _bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);
                _bitmapBuffer.SetBackgroundColor(NLWinAPI.ColorToRGB(MainMapClass.theMaps.ColorInLandscape));
                _bitmapBuffer.Erase();
                _deviceRect.Width = width;
                _deviceRect.Height = height;
            }
            else
            {
                _control = mapControl;
            }
        }

        /// <summary>
        /// Swaps the transformer after cancelling but does not restart. Grid extents computed
        /// through the old transformer stay in place until a recompute.
        /// </summary>
        public void SetTransformer(IGCMapTransformer transformer)
        {
            Cancel();
            _transformer = transformer;
        }

        /// <summary>
        /// Forces a full rebuild of the grid on the next pass, creating the bitmap if needed, then
        /// starts.
        /// </summary>
        public void Recompute()
        {
            Cancel();
            _HasNotFinishComputingCoverage = true;
            if (_bitmapBuffer == null)
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }
            Start();
        }

        /// <summary>
        /// Converts a view location to a grid column (X) and row (Y); rows count downward from the
        /// top edge. With left 100, top 200 and cell size 10, the location (125, 173) gives column
        /// 2 and row 2. Locations outside the extents give negative or too-large indices, which
        /// callers must check.
        /// </summary>
        protected Point GetCoverageRowCol(NLLocation loc)
        {
            Point p = new Point();
            p.X = (int)(Math.Floor((loc.x - m_CoverageExtents.m_dLeft) / m_dCoverageSize));
            p.Y = (int)(Math.Floor((m_CoverageExtents.m_dTop - loc.y) / m_dCoverageSize));
            return p;
        }

        /// <summary>
        /// Classifies a cut/fill value: 1 above the high tolerance, -1 beyond the low tolerance on
        /// the negative side, 0 inside. An excess smaller than one unit of the display precision,
        /// after rounding, still counts as inside.
        /// </summary>
        protected int CompareGradeCutFillToTolerances(double dCutFill)
        {
            double highTolerance = MeasurementSettingWorkflowArgs.HighTolerance.DoubleValue;
            double lowTolerance = MeasurementSettingWorkflowArgs.LowTolerance.DoubleValue;
            int iDecimalPrecision = 3;
            double remainder = 0.0;

            // Precision is 3 decimals unless the survey unit setting is nonzero. In that case the
            // formatter's distance precision applies.
            if (OpenWOWorkflowArgs.SurveyUnit.IntValue != 0)
            {
                iDecimalPrecision = Formatters.Instance.DistancePrecision;
            }

            double multiplier = Math.Pow(10.0, (double)iDecimalPrecision);

            if (dCutFill < 0)
            {
                dCutFill = Math.Abs(dCutFill);
                if (dCutFill < lowTolerance)
                    return 0;

                // Example with 3 decimals and a low tolerance of 0.03: for -0.0304 the excess
                // rounds to 0.000, so the result is 0. For -0.032 the excess rounds to 0.002,
                // which is at least 0.001, so the result is -1.
                remainder = Math.Floor(Math.Abs((dCutFill - lowTolerance)) * multiplier + 0.5) / multiplier;
                if (remainder >= Math.Pow(10.0, -iDecimalPrecision))
                    return -1;
                return 0;
            }

            if (dCutFill < highTolerance)
                return 0;

            remainder = Math.Floor(Math.Abs((dCutFill - highTolerance)) * multiplier + 0.5) / multiplier;
            if (remainder >= Math.Pow(10.0, -iDecimalPrecision))
                return 1;
            return 0;
        }

        /// <summary>
        /// Writes one point into its grid cell in GCCoverageMapCache, using the current coverage
        /// type to decide what value to store.
        /// </summary>
        protected void UpdateCoverageValue(IGCPoint point)
        {
            // Cut/fill and depth coverage need a design surface. With neither surface loaded, the
            // point is ignored.
            if (m_eCoverageType == eCoverageType.eCutFillCoverage || m_eCoverageType == eCoverageType.eDepthCoverage)
            {
                if (!(MainMapClass.theShapeObjectDB.GetDesignSurface().IsLoaded() ||
                      MainMapClass.theShapeObjectDB.GetSecondDesignSurface().IsLoaded()))
                    return;
            }

            NLLocation viewLocation;
            // The grid lives in view coordinates, so the world location is transformed first with
            // the current transformer.
            _transformer.WorldToView(point.Location, out viewLocation);
            Point rowCol = GetCoverageRowCol(viewLocation);

            // Points outside the grid are dropped. Their index would otherwise fall outside the
            // column-major layout of the cache.
            if (rowCol.X < 0 || rowCol.Y < 0
                || rowCol.X >= m_iCoverageWidth || rowCol.Y >= m_iCoverageHeight)
            {
                return;
            }

            switch (m_eCoverageType)
            {
                // Elevation and depth store the raw z value. A later point in the same cell
                // overwrites an earlier one.
                case eCoverageType.eElevationCoverage:
                case eCoverageType.eDepthCoverage:
                    GCCoverageMapCache.Cache[rowCol.X * m_iCoverageHeight + rowCol.Y] = point.Location.z;
                    return;

                case eCoverageType.eCutFillCoverage:
                    break;

                default:
                    return;
            }

            //Get the design elevation from the point's design elevation. If the design elevation not set,
            // calculate it
            double dToeElevation = NLConstants.MissingValue;
            // A design elevation already stored on the point is preferred. Otherwise, unless the
            // grid came from parameters, the second design surface with its offset settings is
            // asked first, then the primary surface. Any result found is stored back on the point.
            if (!MainMapClass.theShapeObjectDB.GetDesignElevation(point, ref dToeElevation))
            {
                if (!_IsCoverageMapFromParameters)
                {
                    if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().IsLoaded())
                    {
                        if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().GetGradeFromSurface(
                                                                            point.Location,
                                                                            (SurfaceOffsetType)MeasurementSettingWorkflowArgs.SecondSurfaceOffsetType.IntValue,
                                                                            MeasurementSettingWorkflowArgs.SecondSurfaceOffset.DoubleValue,
                                                                            ref dToeElevation))
                        {
                            MainMapClass.theShapeObjectDB.SetDesignElevation(point, dToeElevation);
                        }
                    }
                    else if (MainMapClass.theShapeObjectDB.GetDesignSurface().IsLoaded())
                    {
                        if (MainMapClass.theShapeObjectDB.GetDesignSurface().GetGradeFromSurface(point.Location, ref dToeElevation))
                        {
                            MainMapClass.theShapeObjectDB.SetDesignElevation(point, dToeElevation);
                        }
                    }
                }
            }
          
            if (NLConstants.IsMissingValue(dToeElevation))
            {
                return;
            }

            // Current value of the cell. It stays at the missing marker if the cell is empty, or
            // if RetrieveHighValue rejects the coordinates.
            double dHighValue = NLConstants.MissingValue;
            this.RetrieveHighValue(rowCol.X, rowCol.Y, ref dHighValue);

            double dCutFill = Brimeto.Notelib.NLMath.ComputeCutFill(dToeElevation, point.Location.z);
            if (NLConstants.IsMissingValue(dCutFill))
            {
                return;
            }

            double dBeyondTolerance = NLConstants.MissingValue;
            // The cell stores only the amount beyond tolerance. With a high tolerance of 0.05, a
            // cut/fill of 0.12 stores 0.07. With a low tolerance of 0.05, -0.20 stores -0.15.
            // Anything inside tolerance stores 0.
            switch (CompareGradeCutFillToTolerances(dCutFill))
            {
                case 0:
                    dBeyondTolerance = 0.0;
                    break;

                case 1:
                    dBeyondTolerance = dCutFill - MeasurementSettingWorkflowArgs.HighTolerance.DoubleValue;
                    break;

                default:
                    dBeyondTolerance = -(Math.Abs(dCutFill) - MeasurementSettingWorkflowArgs.LowTolerance.DoubleValue);
                    break;
            }

            // When several points fall in one cell, the one furthest outside tolerance wins,
            // whatever its sign.
            if (dHighValue == NLConstants.MissingValue)
            {
                GCCoverageMapCache.Cache[rowCol.X * m_iCoverageHeight + rowCol.Y] = dBeyondTolerance;
            }
            else if (Math.Abs(dBeyondTolerance) > Math.Abs(dHighValue))
            {
                GCCoverageMapCache.Cache[rowCol.X * m_iCoverageHeight + rowCol.Y] = dBeyondTolerance;
            }
        }

        /// <summary>
        /// Reads one cell at index column * m_iCoverageHeight + row. Out-of-range coordinates
        /// return false and leave dHighValue untouched, so callers preset it to the missing marker.
        /// </summary>
        private bool RetrieveHighValue(int iCol, int iRow, ref double dHighValue)
        {
            if (iCol < 0)
            {
                return false;
            }

            if (iCol >= m_iCoverageWidth)
            {
                return false;
            }

            if (iRow < 0)
            {
                return false;
            }

            if (iRow >= m_iCoverageHeight)
            {
                return false;
            }

            dHighValue = GCCoverageMapCache.Cache[iCol * m_iCoverageHeight + iRow];

            return true;
        }

        /// <summary>
        /// Elevation coverage uses the elevation ramp; every other type goes through
        /// GetCutFillBrush.
        /// </summary>
        protected Brush GetCoverageBrush(int covCol, int covRow)
        {
            if (m_eCoverageType == eCoverageType.eElevationCoverage)
                return GetElevationBrush(covCol, covRow);

            return GetCutFillBrush(covCol, covRow);
        }

        /// <summary>
        /// Picks the brush for one drawn block whose lower-left cell is (covCol, covRow). The block
        /// covers m_iCovPerSquare columns to the right and as many rows upward, so row indices
        /// decrease. Returns null when no cell in the block has a value, the indeterminate brush
        /// when found and missing cells are mixed, and otherwise a brush for the value of largest
        /// magnitude.
        /// </summary>
        protected Brush GetCutFillBrush(int covCol, int covRow)
        {
            int found_count = 0;
            int unfounded_count = 0;

            //
            //Find first known grade of the grid
            //

            double result = NLConstants.MissingValue;	// garbage value for indicating not found grade
            double high = MeasurementSettingWorkflowArgs.HighTolerance.DoubleValue;
            double low = MeasurementSettingWorkflowArgs.LowTolerance.DoubleValue;
            double cut_interval = MeasurementSettingWorkflowArgs.CutDisplayInterval.DoubleValue;
            double fill_interval = MeasurementSettingWorkflowArgs.FillDisplayInterval.DoubleValue;

            // border values are clamped and counted as not found
            if (covCol < 0 || covRow < 0 || covCol >= m_iCoverageWidth || covRow >= m_iCoverageHeight)
            {
                covCol = Math.Min(covCol, m_iCoverageWidth - 1);
                covCol = Math.Max(covCol, 0);
                covRow = Math.Min(covRow, m_iCoverageHeight - 1);
                covRow = Math.Max(covRow, 0);
                unfounded_count++;
            }

            for (int col = covCol; col < covCol + m_iCovPerSquare; col++)
                for (int row = covRow; row > covRow - m_iCovPerSquare; row--)
                {
                    double nextValue = NLConstants.MissingValue;
                    RetrieveHighValue(col, row, ref nextValue);
                    // The scan stops as indeterminate on the first value found after a missing
                    // cell, or on the first missing cell after a value.
                    if (nextValue != NLConstants.MissingValue)
                    {
                        // if too many points in this treatment were missing,  we don't want to color it.
                        if (unfounded_count > 0)
                        {
                            return m_indeterminateBrush;
                        }


                        found_count++;

                        if (result == NLConstants.MissingValue || Math.Abs(nextValue) > Math.Abs(result))
                        {
                            result = nextValue;
                        }
                    }
                    else
                    {
                        if (found_count > 0)
                        {
                            return m_indeterminateBrush;
                        }
                        unfounded_count++;

                        continue;
                    }
                }

            // Every cell is missing: the caller skips the block.
            if (found_count == 0)
            {
                return null;
            }

            // Depth cells hold the raw stored value, so the bands begin above the tolerance. With
            // a low tolerance of 0.05 and a fill interval of 0.1, the value -0.17 is past 0.05 and
            // within 0.2, giving fill interval 1. Negative values use fill brushes and positive
            // values use cut brushes.
            if (m_eCoverageType == eCoverageType.eDepthCoverage)
            {
                if (result < 0.0)
                {
                    if (m_eCoverageType == eCoverageType.eGradeCoverage)
                    {
                        return m_cutBrush;
                    }

                    if (Math.Abs(result) == 0.0 || (Math.Abs(result) <= low && Math.Abs(result) > 0.0))
                    {
                        return m_inToleranceBrush;
                    }

                    if (Math.Abs(result) <= fill_interval)
                    {
                        return m_fillBrush;
                    }
                    else if (Math.Abs(result) <= (2.0 * fill_interval))
                    {
                        return m_fillBrushInterval1;
                    }
                    else if (Math.Abs(result) <= (3.0 * fill_interval))
                    {
                        return m_fillBrushInterval2;
                    }
                    else if (Math.Abs(result) > (3.0 * fill_interval))
                    {
                        return m_fillBrushInterval3;
                    }
                    return m_inToleranceBrush;
                }
                else if (result > 0.0)
                {
                    if (m_eCoverageType == eCoverageType.eGradeCoverage)
                    {
                        return m_fillBrush;
                    }

                    if (Math.Abs(result) == 0.0 || (Math.Abs(result) <= high && Math.Abs(result) > 0.0))
                    {
                        return m_inToleranceBrush;
                    }

                    if (Math.Abs(result) <= cut_interval)
                    {
                        return m_cutBrush;
                    }
                    else if (Math.Abs(result) <= (2.0 * cut_interval))
                    {
                        return m_cutBrushInterval1;
                    }
                    else if (Math.Abs(result) <= (3.0 * cut_interval))
                    {
                        return m_cutBrushInterval2;
                    }
                    else if (Math.Abs(result) > (3.0 * cut_interval))
                    {
                        return m_cutBrushInterval3;
                    }

                    return m_inToleranceBrush;
                }
                else
                {
                    return m_inToleranceBrush;
                }
            }
            else
            {
                // Cut/fill cells already hold only the excess over tolerance, so each band limit
                // subtracts the tolerance. With a low tolerance of 0.05 and a fill interval of
                // 0.1, excesses up to 0.05 get the fill background, up to 0.15 interval 1, and up
                // to 0.25 interval 2. An excess of zero means in tolerance.
                if (result < 0.0)
                {
                    if (m_eCoverageType == eCoverageType.eGradeCoverage)
                    {
                        return m_cutBrush;
                    }

                    if (Math.Abs(result) == 0.0)
                    {
                        return m_inToleranceBrush;
                    }

                    if (Math.Abs(result) <= (fill_interval - low))
                    {
                        return m_fillBrush;
                    }
                    else if (Math.Abs(result) <= (2 * fill_interval - low))
                    {
                        return m_fillBrushInterval1;
                    }
                    else if (Math.Abs(result) <= (3 * fill_interval - low))
                    {
                        return m_fillBrushInterval2;
                    }
                    else if (Math.Abs(result) > (3 * fill_interval - low))
                    {
                        return m_fillBrushInterval3;
                    }

                    return m_inToleranceBrush;
                }
                else if (result > 0.0)
                {
                    if (m_eCoverageType == eCoverageType.eGradeCoverage)
                    {
                        return m_fillBrush;
                    }

                    if (Math.Abs(result) == 0.0)
                    {
                        return m_inToleranceBrush;
                    }

                    if (Math.Abs(result) <= (cut_interval - high))
                    {
                        return m_cutBrush;
                    }
                    else if (Math.Abs(result) <= (2 * cut_interval - high))
                    {
                        return m_cutBrushInterval1;
                    }
                    else if (Math.Abs(result) <= (3 * cut_interval - high))
                    {
                        return m_cutBrushInterval2;
                    }
                    else if (Math.Abs(result) > (3 * cut_interval - high))
                    {
                        return m_cutBrushInterval3;
                    }

                    return m_inToleranceBrush;
                }
                else
                {
                    return m_inToleranceBrush;
                }
            }
        }

        /// <summary>
        /// Uses the same block scan and indeterminate rules as GetCutFillBrush, but maps the chosen
        /// elevation onto the color ramp.
        /// </summary>
        protected Brush GetElevationBrush(int covCol, int covRow)
        {
            //
            //Find first known grade of the grid
            //

            double invalid_elev = NLConstants.MissingValue;	// garbage value for indicating not found grade
            double selected_elev = invalid_elev;
            int found_count = 0;
            int unfounded_count = 0;

            // border values are clamped and counted as not found
            if (covCol < 0 || covRow < 0 || covCol >= m_iCoverageWidth || covRow >= m_iCoverageHeight)
            {
                covCol = Math.Min(covCol, m_iCoverageWidth - 1);
                covCol = Math.Max(covCol, 0);
                covRow = Math.Min(covRow, m_iCoverageHeight - 1);
                covRow = Math.Max(covRow, 0);
                unfounded_count++;
            }

            for (int col = covCol; col < covCol + m_iCovPerSquare; col++)
            {
                for (int row = covRow; row > covRow - m_iCovPerSquare; row--)
                {
                    double thisElevation = NLConstants.MissingValue;	// garbage value for indicating not found grade

                    RetrieveHighValue(col, row, ref thisElevation);
                    if (thisElevation != NLConstants.MissingValue)
                    {
                        // if too many points in this treatment were missing,  we don't want to color it.
                        if (unfounded_count > 0)
                        {
                            return m_indeterminateBrush;
                        }

                        found_count++;

                        // The first value found is taken as is. Later values can raise it to their
                        // distance below the highest elevation, or above the lowest.
                        if (selected_elev == invalid_elev)
                            selected_elev = thisElevation;
                        else
                        {
                            selected_elev = Math.Max(selected_elev, m_dHighElev - thisElevation);
                            selected_elev = Math.Max(selected_elev, thisElevation - m_dLowElev);
                        }
                    }
                    else
                    {
                        if (found_count > 0)
                        {
                            return m_indeterminateBrush;
                        }
                        unfounded_count++;

                        continue;
                    }
                }
            }

            if (found_count == 0)
            {
                return null;
            }

            // The elevation range is split into m_iElevIntervalCount equal bands. With a low of
            // 100, a high of 112 and 12 bands, 105.5 falls in band 5. Exactly 112 gives band 12,
            // the last of the 13 brushes.
            double ElevInterval = (m_dHighElev - m_dLowElev) / m_iElevIntervalCount;

            double value;

            // A zero or negative range puts every value in band 0. That happens when all points
            // share one height, or when the range is still at its inverted start values.
            if (ElevInterval > 0)
            {
                value = Math.Floor((selected_elev - m_dLowElev) / ElevInterval);
            }
            else
            {
                value = 0;
            }

            int iElevInterval = (int)value;

            // Values outside the ramp fall back to the first brush rather than being skipped.
            if (iElevInterval < 0)
            {
                return m_ElevationBrushes[0];
            }

            if (iElevInterval >= m_ElevationBrushes.Count())
            {
                return m_ElevationBrushes[0];
            }

            return m_ElevationBrushes[iElevInterval];
        }

        // #Cancellable
        protected void ComputeCoverage(ref bool isCancelled)
        {
            // With no coverage there is nothing to compute. The flag is cleared so ThreadExecute
            // does not try again.
            if (this.m_eCoverageType == eCoverageType.eCoverageTypeNone)
            {
                _HasNotFinishComputingCoverage = false;
                return;
            }

            if (CachedCoveragePoints == null)
            {
                IGCCoverageMapManager coverageMapManager = null;
                NLLocation curLoc;

                m_CoverageExtents.Empty();
                m_iCoverageWidth = 0;
                m_iCoverageHeight = 0;
                // The range starts inverted so the first 3D point sets both ends.
                m_dHighElev = double.MinValue;
                m_dLowElev = double.MaxValue;
                CachedCoveragePoints = GetPointsFromDataBase().ToList();
                CurrentCoveragePointIndex = 0;

                // Depth coverage takes its extents from the design surfaces through a
                // CoverageMapManager, not from the measured points.
                if (m_eCoverageType == eCoverageType.eDepthCoverage)
                {
                    coverageMapManager = new CoverageMapManager(
                    GCDocumentManager.Instance.Application,
                    MainMapClass.theShapeObjectDB.GetDesignSurface(),
                    MainMapClass.theShapeObjectDB.GetSecondDesignSurface(),
                    MainMapClass.theShapeObjectDB);
                    m_CoverageExtents = coverageMapManager.GetABSurfaceExtents();
                }
                else
                {
                    // Only 3D points count toward the extents and the elevation range. Extents are
                    // kept in view coordinates, matching GetCoverageRowCol.
                    for (int i = 0; i < CachedCoveragePoints.Count; i++)
                    {
                        IGCPoint thisPoint = CachedCoveragePoints[i];
                        if (thisPoint.Location.Is3d())
                        {
                            m_dHighElev = Math.Max(m_dHighElev, thisPoint.Location.z);
                            m_dLowElev = Math.Min(m_dLowElev, thisPoint.Location.z);
                            _transformer.WorldToView(thisPoint.Location, out curLoc);
                            m_CoverageExtents.AddPoint(curLoc);
                        }
                    }
                }

                // With no usable points or surface, this pass ends without writing any cells.
                if (m_CoverageExtents.IsEmpty())
                {
                    CachedCoveragePoints = null;
                    _HasNotFinishComputingCoverage = false;
                    return;
                }

                m_CoverageExtents.AdjustBorder(0.25);

                // Non-depth extents are snapped outward to whole cells. With a cell size of 10,
                // left 123.4 becomes 120 and right 187.1 becomes 190, giving a width of (190 -
                // 120) / 10 + 1 = 8 cells. The extra cell gives a point lying on the far edge a
                // valid index.
                if (m_eCoverageType != eCoverageType.eDepthCoverage)
                {
                    m_CoverageExtents.m_dLeft = Math.Floor(m_CoverageExtents.m_dLeft / m_dCoverageSize) * m_dCoverageSize;
                    m_CoverageExtents.m_dRight = Math.Ceiling(m_CoverageExtents.m_dRight / m_dCoverageSize) * m_dCoverageSize;
                    m_CoverageExtents.m_dTop = Math.Ceiling(m_CoverageExtents.m_dTop / m_dCoverageSize) * m_dCoverageSize;
                    m_CoverageExtents.m_dBottom = Math.Floor(m_CoverageExtents.m_dBottom / m_dCoverageSize) * m_dCoverageSize;
                }

                m_iCoverageWidth = (int)(m_CoverageExtents.Width / m_dCoverageSize) + 1;
                m_iCoverageHeight = (int)(m_CoverageExtents.Height / m_dCoverageSize) + 1;

                GCCoverageMapCache.Cache.Clear();

                // Grids over 600000 cells are abandoned before any cell is written. The product is
                // taken in double so it cannot overflow int.
                if ((double)this.m_iCoverageWidth * (double)this.m_iCoverageHeight > 600000)
                {
                    _HasNotFinishComputingCoverage = false;
                    CachedCoveragePoints = null;
                    return;
                }

                // First get accurate cut fill data
                if (m_eCoverageType == eCoverageType.eDepthCoverage)
                {
                    CachedCoveragePoints = coverageMapManager.GetPoints(m_CoverageExtents, m_iCoverageWidth, m_iCoverageHeight, m_dCoverageSize);//Thread blocking
                }
                // Cancel or pause check after setup. If the pass is cancelled here,
                // CachedCoveragePoints is already set, so the next run goes straight to the point
                // loop.
                isCancelled = DoThreadBlockingWaitAndCheckIfCancelled();
                if (isCancelled)
                    return;
            }

            // Start of the time slice. begingTime is never refreshed, so once 20 ms have passed,
            // every later 3D point triggers a cancel/pause check.
            uint begingTime = NLHelpers.SafeGetTickCount();

            for (; CurrentCoveragePointIndex < CachedCoveragePoints.Count; CurrentCoveragePointIndex++)
            {
                IGCPoint thisPoint = CachedCoveragePoints[CurrentCoveragePointIndex];

                if (thisPoint.Location.Is3d())
                {
                    UpdateCoverageValue(thisPoint);

                    uint waitTime = 20;
                    if ((NLHelpers.SafeGetTickCount() - begingTime) > waitTime)
                    {
                        //give way to other drawtask
                        isCancelled = DoThreadBlockingWaitAndCheckIfCancelled();
                        if (isCancelled)
                            return;
                    }
                }
            }

            // Finished: the next computation starts again from setup.
            CachedCoveragePoints = null;

            _HasNotFinishComputingCoverage = false;
        }

        /// <summary>
        /// Returns true if the worker must stop, either on an immediate cancel or on a cancel that
        /// arrives while waiting out a pause. Without a pause request it returns false at once.
        /// </summary>
        private bool DoThreadBlockingWaitAndCheckIfCancelled()
        {
            bool cancelRequest;
            bool pauseRequest;
            ThreadGetCommands(out cancelRequest, out pauseRequest);
            if (cancelRequest)
            {
                return true;
            }
            if (pauseRequest == false)
            {
                return false;
            }
            ThreadWaitForResume(out cancelRequest);
            return cancelRequest;
        }

        /// <summary>
        /// Draw coverage rectangles around a location
        /// </summary>
        /// <param name="g"></param>
        /// <param name="location"></param>
        protected void DrawCoverageRectangleAtLocation(Graphics g, NLLocation location)
        {
            Point covRowCol;						// row and column of coverage grid
            Brush coverageBrush;					// brush for filling in this grid

            // Runs when OutputToDeviceContext replays a queued CoverageRectangleOperation. It
            // repaints only the block that holds one newly added point.
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
            {
                return;
            }

            // get latest one
            if (_HasNotFinishComputingCoverage)
            {
                return;
            }

            if (GCCoverageMapCache.Cache.IsEmpty())
            {
                return;
            }

            if (m_eCoverageType == eCoverageType.eCoverageTypeNone)
            {
                return;
            }

            if (MapOptionArgs.ShowMeasuredSurface.BoolValue == false && m_eCoverageType == eCoverageType.eCutFillCoverage)
            { 
                return;
            }

            // A one-point extent is clamped to the grid and snapped outward to the block size,
            // which normally yields one block. With a block width of 10, the point (123, 47) gives
            // x from 120 to 130 and y from 40 to 50. A point lying exactly on block lines snaps to
            // zero size and draws nothing.
            NLExtents clipRect = new NLExtents();
            clipRect.AddPoint(location);

            double left = clipRect.Left;
            double bottom = clipRect.Bottom;
            double right = clipRect.Right;
            double top = clipRect.Top;

            left = Math.Max(left, m_CoverageExtents.Left);
            right = Math.Min(right, m_CoverageExtents.Right);
            top = Math.Min(top, m_CoverageExtents.Top);
            bottom = Math.Max(bottom, m_CoverageExtents.Bottom);

            double width = m_dCoverageSize * m_iCovPerSquare;

            left = Math.Floor(left / width) * width;
            bottom = Math.Floor(bottom / width) * width;
            top = Math.Ceiling(top / width) * width;
            right = Math.Ceiling(right / width) * width;

            // Sampling half a cell in from the corner lands inside the bottom-left cell rather
            // than on its edge.
            covRowCol = GetCoverageRowCol(new NLLocation(left + m_dCoverageSize / 2.0, bottom + m_dCoverageSize / 2.0));

            Point ptStart = covRowCol;
            System.Drawing.Point[] points = new System.Drawing.Point[4];	// device locations of the boundary of the coverage grid

            for (double x = left; x < right; x += width)
            {
                covRowCol.Y = ptStart.Y;
                for (double y = bottom; y < top; y += width)
                {
                    coverageBrush = GetCoverageBrush(covRowCol.X, covRowCol.Y);

                    if (coverageBrush != null)
                    {
                        _transformer.ViewToDevice(new NLLocation(x, y), out points[0]);
                        _transformer.ViewToDevice(new NLLocation(x, y + width), out points[1]);
                        _transformer.ViewToDevice(new NLLocation(x + width, y + width), out points[2]);
                        _transformer.ViewToDevice(new NLLocation(x + width, y), out points[3]);

                        // The device bounds of the block come from the four transformed corners,
                        // whatever the transform does to them.
                        int l = points[0].X;
                        int r = points[0].X;
                        int t = points[0].Y;
                        int b = points[0].Y;

                        for (int idx = 1; idx < 4; idx++)
                        {
                            if (l > points[idx].X)
                                l = points[idx].X;
                            if (r < points[idx].X)
                                r = points[idx].X;
                            if (t > points[idx].Y)
                                t = points[idx].Y;
                            if (b < points[idx].Y)
                                b = points[idx].Y;
                        }

                        g.FillPolygon(coverageBrush, points);

                        Rectangle rect = new Rectangle(l, t, r - l, b - t);
                        // Inflating by half the width and height on each side doubles the
                        // rectangle before it is queued on the command task.
                        rect.Inflate(rect.Width / 2, rect.Height / 2);//expand extents in order to improve performance.
                        _commandTask.AddUpdateRectangle(rect);
                    }
                    // Moving up one block lowers the row index. Stepping past row 0 or past the
                    // last column leaves the grid.
                    covRowCol.Y -= m_iCovPerSquare;
                    if (covRowCol.Y < 0)
                    {
                        break;
                    }
                }
                covRowCol.X += m_iCovPerSquare;

                if (covRowCol.X >= m_iCoverageWidth)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Used before Floor or Ceiling when snapping bounds. A quotient such as 3.9999999 becomes
        /// 4 and does not move the edge by a whole block.
        /// </summary>
        protected double RoundTo3Decimals(double dValue)
        {
            return Math.Round(dValue, 3);
        }

        /// <summary>
        /// Draws the coverage map.
        /// </summary>
        // #Cancellable
        protected override void ThreadExecute()
        {
            // Detail mode suppresses the whole coverage pass, including any pending computation.
            if (IsInDetailMode())
            {
                return;
            }

            IGCMapTransformer transformer = _transformer;
            if (transformer == null || _bitmapBuffer == null || _bitmapBuffer.GetHDC() == IntPtr.Zero)
            {
                return;
            }

            bool isCancelled = false;

            //
            // do the pixel computations
            //
            {
                NLLocation topLeft;
                NLLocation topRight;

                // The pixel grid counts 5-pixel cells across the window plus both buffer margins.
                // Below, only whether these counts are zero matters.
                m_iNumCols = (int)Math.Ceiling((double)(_deviceRect.Width + _transformer.GetBufferDeviceX() * 2) / (double)m_iGridSize);
                m_iNumRows = (int)Math.Ceiling((double)(_deviceRect.Height + _transformer.GetBufferDeviceY() * 2) / (double)m_iGridSize);

                // Measures how many view units one pixel cell spans horizontally. Each drawn block
                // groups that many coverage cells, rounded up. If 5 pixels span 23 units and cells
                // are 10 wide, m_iCovPerSquare is 3 and each block is 30 units square.
                _transformer.DeviceToView(new System.Drawing.Point(0, 0), out topLeft);
                _transformer.DeviceToView(new System.Drawing.Point(m_iGridSize, 0), out topRight);

                m_iCovPerSquare = 1;

                if (Math.Abs(topRight.x - topLeft.x) > m_dCoverageSize)
                {
                    m_iCovPerSquare = (int)Math.Ceiling(Math.Abs(topRight.x - topLeft.x) / m_dCoverageSize);
                }

                // With more than 1000 cells per block nothing is drawn, because the zero fails the
                // check below.
                if (m_iCovPerSquare > 1000)
                {
                    m_iCovPerSquare = 0;
                }
            }

            if ((m_iCovPerSquare == 0) || (m_iNumRows == 0) || (m_iNumCols == 0))
            {
                return;
            }

            //
            // if the coverage information hasn't been computed yet, compute it and then draw it
            //
            if (_HasNotFinishComputingCoverage)
            {

                ComputeCoverage(ref isCancelled);
                if (isCancelled)
                {
                    return;
                }

            }

            if (GCCoverageMapCache.Cache.IsEmpty() || m_eCoverageType == eCoverageType.eCoverageTypeNone)
            {
                return;
            }

            // Cut/fill is hidden when the measured-surface option is off, although its cells are
            // kept.
            if (MapOptionArgs.ShowMeasuredSurface.BoolValue == false && m_eCoverageType == eCoverageType.eCutFillCoverage)
            {
                return;
            }

            // Only the visible part of the grid is drawn. The clip rectangle is intersected with
            // the grid extents and then snapped outward to whole blocks.
            NLExtents clipRect = _transformer.GetClipRect();

            double left = clipRect.Left;
            double bottom = clipRect.Bottom;
            double right = clipRect.Right;
            double top = clipRect.Top;

            left = Math.Max(left, m_CoverageExtents.Left);
            right = Math.Min(right, m_CoverageExtents.Right);
            top = Math.Min(top, m_CoverageExtents.Top);
            bottom = Math.Max(bottom, m_CoverageExtents.Bottom);

            var coverageWidth = m_dCoverageSize * m_iCovPerSquare;

            left = Math.Floor(RoundTo3Decimals(left / coverageWidth)) * coverageWidth;
            bottom = Math.Floor(RoundTo3Decimals(bottom / coverageWidth)) * coverageWidth;
            top = Math.Ceiling(RoundTo3Decimals(top / coverageWidth)) * coverageWidth;
            right = Math.Ceiling(RoundTo3Decimals(right / coverageWidth)) * coverageWidth;

            // If a snapped bound is infinite, the row and column stepping has no meaning, so
            // nothing is drawn.
            if (double.IsInfinity(left) || double.IsInfinity(bottom))
            {
                return;
            }

            System.Drawing.Point cov_row_col;

            // Cell under the bottom-left block. The outer loop walks right through columns; the
            // inner loop walks up through decreasing rows.
            cov_row_col = GetCoverageRowCol(new NLLocation(left + m_dCoverageSize / 2.0, bottom + m_dCoverageSize / 2.0)); // last parameter affects partial symbols at bottom of display

            System.Drawing.Point ptStart = cov_row_col;
            // GDI+ draws straight into the buffer's device context. The Graphics object is
            // disposed in finally, including on early return after a cancel.
            Graphics g = Graphics.FromHdc(_bitmapBuffer.GetHDC());
            try
            {
                int num_draw = 0;
                System.Drawing.Point[] points = new System.Drawing.Point[4];

                for (double x = left; x < right; x += coverageWidth)
                {
                    cov_row_col.Y = ptStart.Y;

                    for (double y = bottom; y < top; y += coverageWidth)
                    {
                        var brush = GetCoverageBrush(cov_row_col.X, cov_row_col.Y);
                        if (brush != null)
                        {
                            // After maxDrawnGrids filled blocks, the worker checks for a cancel
                            // and, if paused, waits for a resume before drawing more.
                            if (num_draw >= maxDrawnGrids)
                            {
                                bool pauseRequest;
                                ThreadGetCommands(out isCancelled, out pauseRequest);

                                if (isCancelled)
                                    return;

                                if (pauseRequest)
                                {
                                    ThreadWaitForResume(out isCancelled);
                                    if (isCancelled)
                                        return;
                                }
                                num_draw = 0;
                            }

                            // Each corner is converted separately and the block is filled as a
                            // polygon, so it follows whatever the transformer does to its corners.
                            _transformer.ViewToDevice(new NLLocation(x, y), out points[0]);
                            _transformer.ViewToDevice(new NLLocation(x, y + coverageWidth), out points[1]);
                            _transformer.ViewToDevice(new NLLocation(x + coverageWidth, y + coverageWidth), out points[2]);
                            _transformer.ViewToDevice(new NLLocation(x + coverageWidth, y), out points[3]);
                            g.FillPolygon(brush, points);

                            num_draw++;
                        }
                        cov_row_col.Y -= m_iCovPerSquare;

                        if (cov_row_col.Y < 0)
                        {
                            break;
                        }
                    }
                    cov_row_col.X += m_iCovPerSquare;

                    if (cov_row_col.X >= m_iCoverageWidth)
                    {
                        break;
                    }
                }
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }
        }

		/// <summary>
		/// Show cancels the running pass. DataChanged marks the grid for recompute and queues a
		/// full-window update only when a command task is attached. The worker restarts in either
		/// DataChanged case; without a command task it only redraws the existing grid.
		/// </summary>
		public override void OnHint(BlueBerryHint hint)
		{
			switch (hint.Hint)
			{
				case (int)TDataHint.eGCDataHint_Show:
					Cancel();
					break;

				case (int)TDataHint.eGCDataHint_DataChanged:
					if (_commandTask != null)
					{
						this._HasNotFinishComputingCoverage = true;
						_commandTask.AddUpdateRectangle(_deviceRect);
					}
					Start();
					break;
			}
		}

        /// <summary>
        /// Tries to fold one new point into the existing grid without a full recompute. Returns
        /// false when the point is not 3D, coverage is off, or its data group is not one of the
        /// four that GetPointsFromDataBase accepts.
        /// </summary>
        protected bool AddPointImmediately(IGCPoint point)
        {
            if (!point.Location.Is3d())
            {
                return false;
            }

            if (m_eCoverageType == eCoverageType.eCoverageTypeNone)
            {
                return false;
            }

            var dataGroup = point[PointAttributes.DataGroup];
            jobDataGroup pointType = dataGroup == null ? 0 : (jobDataGroup)dataGroup;

            switch (pointType)
            {
                case jobDataGroup.tbmMeasuredPoints:
                case jobDataGroup.tbmLocalSetupPoints:
                case jobDataGroup.tbmGPSSetupPoints:
                case jobDataGroup.tbmGCSetupPoints:
                    {
                    }
                    break;
                default:
                    return false;
            }

            // A point that widens the elevation range changes every elevation band, and a point
            // outside the grid extents has no cell. Either case sets the recompute flag, but the
            // point still counts as accepted and true is returned.
            bool bRecompute = false;

            if (point.Location.z < m_dLowElev)
            {
                m_dLowElev = point.Location.z;
                bRecompute = true;
            }

            if (point.Location.z > m_dHighElev)
            {
                m_dHighElev = point.Location.z;
                bRecompute = true;
            }

            NLLocation viewLocation;
            _transformer.WorldToView(point.Location, out viewLocation);
            // Inside the grid: update its cell and queue a temporary operation that repaints just
            // its block on the next OutputToDeviceContext.
            if (m_CoverageExtents.IsPointWithinExtents(viewLocation))
            {
                UpdateCoverageValue(point);
                _graphicDrawer.AddTemporaryDrawingOperations(new CoverageRectangleOperation(viewLocation, this));
            }
            else
            {
                bRecompute = true;
            }

            if (bRecompute)
            {
                _HasNotFinishComputingCoverage = true;
            }

            return true;
        }

        public void DrawPointImmediately(IGCPoint point)
        {
            // Pausing and waiting first stops the worker from reading or writing the grid while
            // this thread updates it.
            Pause();
            WaitForPauseToFinish();

            //Get the design elevation from the point's design elevation. If the design elevation not set,
            // calculate it
            double dTempElevation = NLConstants.MissingValue;
            // Resolves the design elevation the way UpdateCoverageValue does, but without checking
            // whether the grid came from parameters, and stores the result on the point.
            if (!MainMapClass.theShapeObjectDB.GetDesignElevation(point, ref dTempElevation))
            {
                if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().IsLoaded())
                {
                    if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().GetGradeFromSurface(
                                                                        point.Location,
                                                                        (SurfaceOffsetType)MeasurementSettingWorkflowArgs.SecondSurfaceOffsetType.IntValue,
                                                                        MeasurementSettingWorkflowArgs.SecondSurfaceOffset.DoubleValue,
                                                                        ref dTempElevation))
                    {
                        MainMapClass.theShapeObjectDB.SetDesignElevation(point, dTempElevation);
                    }
                }
                else if (MainMapClass.theShapeObjectDB.GetDesignSurface().IsLoaded())
                {
                    if (MainMapClass.theShapeObjectDB.GetDesignSurface().GetGradeFromSurface(point.Location, ref dTempElevation))
                    {
                        MainMapClass.theShapeObjectDB.SetDesignElevation(point, dTempElevation);
                    }

                }
            }

            bool isSucceed = AddPointImmediately(point);

            if (isSucceed == false)
            {
                // It is possible that the other task has just start, so the point is dropped
                Cancel();
            }

            // Resume must follow the Cancel so the task is not left paused. Only then does Start
            // launch a new pass for a rejected point.
            Resume();
            if (isSucceed == false)
            {
                Start();
            }
        }

        /// <summary>
        /// Temporary drawer operation that remembers one point's view location. When replayed, it
        /// asks its owner to repaint the block that contains the point. It supplies no input
        /// handler.
        /// </summary>
        private class CoverageRectangleOperation : IGCMapGraphicDrawOperations
        {
            protected NLLocation Location;
            protected GCCoverageDrawTask Owner;

            public CoverageRectangleOperation(NLLocation location, GCCoverageDrawTask owner)
            {
                Location = location;
                Owner = owner;
            }

            public void Draw(IGCMapGraphicDrawer drawer)
            {
                Owner.DrawCoverageRectangleAtLocation(drawer.GetDrawingSurface(), Location);
            }

            public IGCMapInputHandler InputHandler
            {
                get
                {
                    return null;
                }
            }
        }
    }
}
