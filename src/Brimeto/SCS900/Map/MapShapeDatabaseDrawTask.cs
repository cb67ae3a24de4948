/*
 * Renders the map's shape database (control points, stakeout points, polylines, inspection runs,
 * job points and check points) into an off-screen native bitmap on a background thread, then
 * composites that bitmap onto a caller's bitmap. SetWindowControl sizes the buffer, StartDraw or
 * SetTransformer supplies the world-to-device transformer, and Start cancels any running pass,
 * pauses spatial indexing, erases the buffer and picks a spatial index before launching
 * ThreadExecute. ThreadExecute draws in fixed stage order and, after each batch of items, polls
 * the message queue so it can be cancelled or paused. When a pass finishes, OnStopped resumes or
 * starts the indexing task. OutputToDeviceContext overlays temporary graphic operations and blits
 * the buffer, while the immediate-draw methods and hints pause or suspend the full redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Settings;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.UI;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
	/// <summary>
	/// A run-once background task that implements the map draw-task contract; each Start cancels
	/// the previous pass and schedules a fresh ThreadExecute over the shared bitmap buffer.
	/// </summary>
	public class MapShapeDatabaseDrawTask : BlueBerryThreadOnceTask, IMapDrawTask, IBlueBerryTask, IBlueBerryTaskWithCancelRequest, IDisposable
	{
		/// <summary>
		/// Batch thresholds for point loops: once 1000 points are drawn or 5000 are examined since
		/// the last check, the loop polls for commands and resets both counters.
		/// </summary>
		protected const int _iMaxDrawPoints = 1000;
		protected const int _iMaxCalculatedPoints = 5000;
		/// <summary>
		/// Batch thresholds for line loops, counted in segments rather than lines because
		/// DrawJobLine adds to the counters through ref parameters.
		/// </summary>
		protected const int _iMaxDrawLineSegments = 500;
		protected const int _iMaxCalculatedLineSegments = 1000;

		/// <summary>
		/// Reset at the start of each thread run and polled between batches to decide whether
		/// pending commands must be read.
		/// </summary>
		protected NativePeekMessage m_PeekMessage;
		/// <summary>
		/// Off-screen bitmap sized to the device area plus a margin on every side; it is null until
		/// SetWindowControl or StartDraw creates it, and drawing is skipped while it has no HDC.
		/// </summary>
		protected NativeBackgroundBitmap _bitmapBuffer;
		protected IGCMapTransformer _transformer;
		protected GCMapDrawCommandTask _commandTask;
		protected Form _form;
		protected IGCUIControl _control;
		/// <summary>
		/// Only Width and Height are ever set; they are compared in SetWindowControl and sent as
		/// the full update rectangle on restarts.
		/// </summary>
		protected Rectangle _deviceRect;
		protected Pen _pen;
		/// <summary>
		/// Kept as fields rather than locals so DrawJobPolyline can pass them by ref to
		/// DrawJobLine, which advances them per segment.
		/// </summary>
		protected int _iTotalDrawnSegments;
		//count of the segments thoes are drawn
		protected int _iTotalCalculatedSegments;
		//count of the segments thoes are calculated if they are draw or not
		protected List<IGCPoint> _listOfPoints;
		/// <summary>
		/// Set by the ImmediateDraw hint; while true ThreadExecute draws nothing and only records
		/// that a redraw is owed.
		/// </summary>
		protected Boolean _IsImmediateAdding;
		protected List<IGCPolyline> _listOfLines;
		/// <summary>
		/// Snapshot of the transformer's clip rectangle taken in Start; ThreadExecute returns at
		/// once while it is null.
		/// </summary>
		protected NLExtents _clipExtent;
		/// <summary>
		/// Records which stage ThreadExecute has reached.
		/// </summary>
		protected ShapeDrawingStatus _drawingStatus;

		protected Boolean _RedrawAfterImmediateAdding;

		protected GCMapTaskStartChecker _mapActiveChecker;
		protected GCMap _map;

		/// <summary>
		/// Chosen anew in each Start; null makes ThreadExecute fall back to full database queries
		/// with a per-item clip test.
		/// </summary>
		protected IGCSpatialIndex _spatialIndex;

		/// <summary>
		/// Deferred indexing request, raised when indexing is asked for while a draw pass is
		/// unfinished and consumed in OnStopped.
		/// </summary>
		protected Boolean _StartSpatialIndexTask;

		/// <summary>
		/// The line DrawJobPolyline draws in red.
		/// </summary>
		protected IGCPolyline _activeMeasuredLine;
		private IApplicationLogger _logger;

		protected GCMapGraphicDrawer _graphicDrawer;
		public IGCMapGraphicDrawer GraphicDrawer
		{
			get { return _graphicDrawer; }
		}
		protected MapShapeDatabaseSpatialIndexTask _spatialIndexTask;
		public MapShapeDatabaseSpatialIndexTask SpatialIndexTask
		{
			set { _spatialIndexTask = value; }
		}

		/// <summary>
		/// The black default pen is shared by every line that has no colour of its own and is never
		/// disposed by the drawing code.
		/// </summary>
		public MapShapeDatabaseDrawTask(GCMap map)
		{
			_map = map;
			_mapActiveChecker = new GCMapTaskStartChecker(_map);
			m_PeekMessage = new NativePeekMessage();
			_graphicDrawer = new GCMapGraphicDrawer();
			_pen = new Pen(Color.Black);
			_logger = GCDocumentManager.Instance.TaskLogger as IApplicationLogger;
		}

		/// <summary>
		/// Only the managed-dispose path frees the native bitmap; the base class handles the rest.
		/// </summary>
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (this._bitmapBuffer != null)
				{
					this._bitmapBuffer.Dispose();
					this._bitmapBuffer = null;
				}
			}
			base.Dispose(isDisposing);
		}

		/// <summary>
		/// While in detail mode, ThreadExecute and both immediate-draw methods return without
		/// drawing.
		/// </summary>
		public void EnterDetailMode()
		{
			m_bInDetailMode = true;
		}

		public void LeaveDetailMode()
		{
			m_bInDetailMode = false;
		}

		protected bool m_bInDetailMode = false;
		public bool IsInDetailMode()
		{
			return m_bInDetailMode;
		}

		public bool IsShortUninterruptableTask()
		{
			return true;
		}
		/// <summary>
		/// After this, Start returns early until SetWindowControl or StartDraw creates a new
		/// buffer.
		/// </summary>
		public void ResetBuffer()
		{
			if (_bitmapBuffer != null)
			{
				this._bitmapBuffer.Dispose();
				_bitmapBuffer = null;
			}
		}

		/// <summary>
		/// If a request is already pending nothing changes; if the draw pass has finished indexing
		/// starts now; otherwise the request is kept for OnStopped.
		/// </summary>
		public void StartSpatialIndexTask()
		{
			if (_StartSpatialIndexTask)
			{
				return;
			}
			if (this.IsFinished)
			{
				if (_spatialIndexTask != null)
				{
					_spatialIndexTask.StartIndexingNow();
				}
				return;
			}
			this._StartSpatialIndexTask = true;
		}

		/// <summary>
		/// Holds a permanent read lock on the shape database resource so the database is not
		/// written while this task reads it.
		/// </summary>
		public override void OnStarting()
		{
			this.Locks.SetPermanentLockRequest(MainMapClass.theShapeObjectDB.GetResourceLockId(), TasksOnBlueBerryResource.ResourceLockType.read);
		}

		/// <summary>
		/// Acts only once the pass has fully finished. A pending indexing request starts indexing,
		/// but only if the map control still exists, and returns without resuming; otherwise
		/// indexing paused by Start is resumed.
		/// </summary>
		public override void OnStopped()
		{
			base.OnStopped();
			if (!this.IsFinished)
			{
				return;
			}
			if (_StartSpatialIndexTask)
			{
				_StartSpatialIndexTask = false;
				if (_spatialIndexTask != null)
				{
					if (_control != null)
					{
						if (!((Control)_control).IsDisposed)
						{
							_spatialIndexTask.StartIndexingNow();
						}
					}
					return;
				}
			}
			if (_spatialIndexTask != null)
			{
				_spatialIndexTask.Resume();
			}
		}

		/// <summary>
		/// Order matters: cancel the old pass, check the map is active and the buffer usable, pause
		/// indexing, snapshot the clip extent, erase, pick the index, then launch the thread and
		/// the command task.
		/// </summary>
		public override void Start()
		{
			// The running thread draws into the shared buffer and reads the clip extent, so it
			// must stop before either is changed.
			this.Cancel();
			if (!_mapActiveChecker.StartNow())
			{
				return;
			}
			if (this._bitmapBuffer == null)
			{
				return;
			}
			if (this._bitmapBuffer.GetHDC() == IntPtr.Zero)
			{
				return;
			}

			// Indexing is paused for the duration of the draw and is resumed or started again in
			// OnStopped.
			if (_spatialIndexTask != null)
			{
				if (_spatialIndexTask.Status != BlueBerryTaskStatus.Paused)
				{
					_spatialIndexTask.Pause();
				}
			}

			// With no transformer the previous clip extent is kept, or stays null so ThreadExecute
			// does nothing.
			if (_transformer != null)
			{
				_clipExtent = _transformer.GetClipRect();
			}
			this._bitmapBuffer.Erase();
			GraphicDrawer.RemoveTemporaryDrawingOperations();
			_spatialIndex = null;
			if (_spatialIndexTask != null)
			{
				_spatialIndex = _spatialIndexTask.SpatialIndex;
			}
			// The index is used only if its extent covers the whole clip extent; a partial index
			// would leave shapes out of the view.
			if (_spatialIndex != null)
			{
				if (_spatialIndex.Extent.Contains(_clipExtent) == false)
				{
					_spatialIndex = null;
				}
			}
			base.Start();
			if (_commandTask != null)
			{
				_commandTask.Start();
			}
		}

		/// <summary>
		/// If the map has become active since a start was skipped, this queues a full-device update
		/// and restarts, composing nothing on this call.
		/// </summary>
		public void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap)
		{
			if (_mapActiveChecker.RestartAfterMapActivated())
			{
				if (_commandTask != null)
				{
					_commandTask.AddUpdateRectangle(_deviceRect);
				}
				this.Start();
				return;
			}
			if (this._bitmapBuffer == null)
			{
				return;
			}
			// Temporary graphic operations are painted onto the buffer at each output, on top of
			// the shapes the thread drew.
			if (_graphicDrawer.IsEmpty() == false)
			{
				_graphicDrawer.SetDeviceContext(this._bitmapBuffer.GetHDC());
				_graphicDrawer.SetTransformer(_transformer, this._bitmapBuffer.GetWidth(), this._bitmapBuffer.GetHeight());
				_graphicDrawer.SetupDrawing();
				_graphicDrawer.Draw();
				_graphicDrawer.FinishDrawing();
			}
			// The whole buffer, margins included, is copied with its background colour treated as
			// transparent, so unpainted pixels leave the target unchanged.
			backgroundBitmap.TransparentBlt(0, 0, this._bitmapBuffer.GetWidth(), this._bitmapBuffer.GetHeight(), this._bitmapBuffer.GetHDC(), 0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(), this._bitmapBuffer.GetBackgroundColor());
		}

		/// <summary>
		/// The bitmap is the device size plus a margin on each side: width 320, height 240 and
		/// buffers 40 and 30 give a 400 by 300 bitmap. If the sizes already match, only the control
		/// reference is swapped.
		/// </summary>
		public void SetWindowControl(IGCUIControl mapControl, Int32 width, Int32 height, Int32 iBufferX, Int32 iBufferY)
		{
			if (this._bitmapBuffer != null
				&& this._deviceRect.Width == width
				&& this._deviceRect.Height == height
				&& this._bitmapBuffer.GetWidth() == width + iBufferX * 2
				&& this._bitmapBuffer.GetHeight() == height + iBufferY * 2)
			{
				this._control = mapControl;
				return;
			}

			// The thread may be drawing into the bitmap, so it is cancelled before the bitmap is
			// recreated.
			this.Cancel();
			this._control = mapControl;
			if (this._bitmapBuffer == null)
			{
				this._bitmapBuffer = new NativeBackgroundBitmap();
			}
			this._bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);
			this._bitmapBuffer.SetBackgroundColor(NLWinAPI.ColorToRGB(MainMapClass.theMaps.BG_COLOR));
			this._bitmapBuffer.Erase();
			this._deviceRect.Width = width;
			this._deviceRect.Height = height;
		}

		public void SetTransformer(IGCMapTransformer transformer)
		{
			this.Cancel();
			this._transformer = transformer;
		}

		/// <summary>
		/// Cancels, stores the transformer and command task, ensures a buffer object exists, then
		/// runs Start; a buffer created here has no HDC until SetWindowControl sizes it, so Start
		/// stops early.
		/// </summary>
		public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
		{
			this.Cancel();

			this._transformer = transformer;
			this._commandTask = commandTask;

			if (_bitmapBuffer == null)
			{
				_bitmapBuffer = new NativeBackgroundBitmap();
			}
			Start();
		}

		/// <summary>
		/// A null provider is logged and yields an empty list. An InvalidOperationException gets
		/// one logged retry, and a second failure is logged with its message and also yields an
		/// empty list, so callers always get a list.
		/// </summary>
		private List<T> GetShapeList<T>(ShapeListProvider<T> provider) where T : IGCShapeObject
		{
			if (provider == null)
			{
				_logger.Log(LoggingLevels.kError, "gc_shapeDrawTaskCatchNULLException");
				return new List<T>();
			}
			try
			{
				return provider();
			}
			catch (InvalidOperationException)
			{
				try
				{
					_logger.Log(LoggingLevels.kError, "gc_shapeDrawTaskCatchException");
					return provider();
				}
				catch (InvalidOperationException ex)
				{
					_logger.Log(LoggingLevels.kError, "gc_shapeDrawTaskCatchExceptionMessage:" + ex.Message, ex);
					return new List<T>();
				}
			}
		}

		/// <summary>
		/// Draws stages in fixed order: control points, stakeout points, polylines, inspection
		/// runs, job points, check points. A cancel flag set in any stage makes every later loop
		/// skip its body.
		/// </summary>
		protected override void ThreadExecute()
		{
			// Resetting here makes the batch peeks count only messages that arrive during this
			// run.
			this.m_PeekMessage.Reset();
			if (this.IsInDetailMode())
			{
				return;
			}
			if (_clipExtent == null)
			{
				return;
			}
			if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
			{
				return;
			}
			// The owed redraw is recorded here instead of drawing over the points being added
			// immediately.
			if (this._IsImmediateAdding)
			{
				_RedrawAfterImmediateAdding = true;
				return;
			}
			bool bCancel = false;
			// One Graphics over the buffer's HDC serves every stage and is released when all
			// stages are done.
			using (Graphics g = Graphics.FromHdc(_bitmapBuffer.GetHDC()))
			{
				// One query object supplies the control, stakeout and all-point lookups, all with
				// the same freshly created extent.
				ExtentPointQuery pointQuery = new ExtentPointQuery();
				pointQuery.Extent = new NLExtents();
				_drawingStatus = ShapeDrawingStatus.drawingControlPoints;
				if (SiteSettings.Instance.IsSiteSpecified())
				{
					if (MapOptionArgs.ShowControlPts.BoolValue)
					{
						List<IGCPoint> myPoints = this.GetShapeList<IGCPoint>(pointQuery.GetControlPoints);
						Int32 drawnPoints = 0;
						Int32 calculatedPoints = 0;
						Int32 i = 0;
						// For example, after 1000 in-view points are drawn, the next iteration
						// peeks; both counters reset whether or not a message was waiting.
						while (!bCancel && i < myPoints.Count)
						{
							if (drawnPoints >= _iMaxDrawPoints || calculatedPoints >= _iMaxCalculatedPoints)
							{
								if (this.m_PeekMessage.PeekMessage())
								{
									// On cancel the loop stops; when bResume is reported it waits
									// in ThreadWaitForResume and stops if that wait reports
									// cancel.
									this.ThreadGetCommands(out bCancel, out bool bResume);
									if (bCancel)
									{
										break;
									}
									if (bResume)
									{
										this.ThreadWaitForResume(out bCancel);
										if (bCancel)
										{
											break;
										}
									}
								}

								drawnPoints = 0;
								calculatedPoints = 0;
							}
							// Points outside the clip extent cost only an examined count; points
							// inside count toward both limits.
							if (_clipExtent.IsPointWithinExtents(myPoints[i].Location) == false)
							{
								calculatedPoints++;
							}
							else
							{
								drawnPoints++;
								calculatedPoints++;
								DrawJobPoint(myPoints[i], g, jobPointRecType.Control, jobDataGroup.Invalid);
							}
							i++;
						}
					}
				}
				this._drawingStatus = ShapeDrawingStatus.drawingStakePoints;
				if (SiteSettings.Instance.IsSiteSpecified())
				{
					if (MapOptionArgs.ShowStakeoutPts.BoolValue)
					{
						List<IGCPoint> myPoints = this.GetShapeList<IGCPoint>(pointQuery.GetStakeoutPoints);
						Int32 drawnPoints = 0;
						Int32 calculatedPoints = 0;
						Int32 i = 0;
						while (!bCancel && i < myPoints.Count)
						{
							if (drawnPoints >= _iMaxDrawPoints || calculatedPoints >= _iMaxCalculatedPoints)
							{
								if (m_PeekMessage.PeekMessage())
								{
									this.ThreadGetCommands(out bCancel, out bool bResume);
									if (bCancel)
									{
										break;
									}
									if (bResume)
									{
										this.ThreadWaitForResume(out bCancel);
										if (bCancel)
										{
											break;
										}
									}
								}

								drawnPoints = 0;
								calculatedPoints = 0;
							}
							if (_clipExtent.IsPointWithinExtents(myPoints[i].Location) == false)
							{
								calculatedPoints++;
							}
							else
							{
								drawnPoints++;
								calculatedPoints++;
								// The data-group attribute is cast to jobDataGroup and defaults to
								// Invalid when missing.
								object objDataGroup = myPoints[i][PointAttributes.DataGroup];
								jobDataGroup dataGroup = jobDataGroup.Invalid;
								if (objDataGroup != null)
								{
									dataGroup = (jobDataGroup)objDataGroup;
								}
								DrawJobPoint(myPoints[i], g, jobPointRecType.Stake_Point, dataGroup);
							}
							i++;
						}
					}
				}
				this._drawingStatus = ShapeDrawingStatus.drawingLines;
				List<IGCPolyline> lines = null;

				// Index results are already limited to the clip extent; the fallback loads every
				// polyline and relies on the boundary test below.
				if (_spatialIndex != null)
				{
					lines = _spatialIndex.FindLines(_clipExtent).ToList();
				}
				else
				{
					lines = this.GetShapeList(() => MainMapClass.theShapeObjectDB.GetPolylines().ToList());
				}

				// Computed once per pass; it decides whether inspection runs get whole-line status
				// colours.
				bool bDrawInspectionObjects = IsWideView();

				// Lines in view add their segments through DrawJobLine, while lines out of view
				// add one examined count each.
				_iTotalDrawnSegments = 0;
				_iTotalCalculatedSegments = 0;
				for (int i = 0; !bCancel && i < lines.Count; i++)
				{
					if (_iTotalDrawnSegments >= _iMaxDrawLineSegments || _iTotalCalculatedSegments >= _iMaxCalculatedLineSegments)
					{
						if (m_PeekMessage.PeekMessage())
						{
							ThreadGetCommands(out bCancel, out bool bResume);
							if (bCancel)
							{
								break;
							}
							if (bResume)
							{
								ThreadWaitForResume(out bCancel);
								if (bCancel)
								{
									break;
								}
								if (lines == null)
								{
									break;
								}
							}
						}
						_iTotalDrawnSegments = 0;
						_iTotalCalculatedSegments = 0;
					}
					//Do not draw utility lines in map
					if ((lines[i] as IGCUtilityRunPolyline) == null)
					{
						//When showing design map, also need to show Node lines
						if (MapOptionArgs.ShowDesignMap.BoolValue == true || !(lines[i] is IGCUtilityLinePolyline))
						{
							// Utility run polylines are never drawn here, and utility line
							// polylines only when the design map is shown; a line is drawn only if
							// its boundary box intersects the view.
							if (_clipExtent.IsBoxInView(lines[i].Boundary))
							{
								DrawJobPolyline(lines[i], g, false, 0.0f);
							}
							else
							{
								_iTotalCalculatedSegments++;
							}
						}
					}
				}

				// Inspection runs are drawn only when the map enables check objects and the design
				// map is shown.
				if (_map.EnableDrawCheckObjects)
				{
					if (MapOptionArgs.ShowDesignMap.BoolValue)
					{
						lines = null;
						if (_listOfLines != null)
						{
							_listOfLines.Clear();
						}
						_listOfLines = null;

						// Maps each run-segment polyline to its whole-line status colour;
						// polylines left not-inspected get no entry and keep their own colours.
						Dictionary<IGCPolyline, Color> dicPolylineInspectionColors = new Dictionary<IGCPolyline, Color>();

						// Every segment polyline is collected, but status colours are worked out
						// only in wide view.
						lines = new List<IGCPolyline>();
						if (SCS900ShapeObjectDB.Instance.InspectionDataManager != null)
						{
							if (SCS900ShapeObjectDB.Instance.InspectionDataManager.RunPolylines != null)
							{
								foreach (var polyline in SCS900ShapeObjectDB.Instance.InspectionDataManager.RunPolylines)
								{
									foreach (var runPolyline in SCS900ShapeObjectDB.Instance.InspectionDataManager.GetRunInspectionSegmentPolylines(polyline))
									{
										lines.Add(runPolyline);
										if (bDrawInspectionObjects == false)
										{
											continue;
										}

										// A re-inspection segment wins and ends the scan; failed
										// sticks unless re-inspection follows. Else all passed
										// gives passed, and any passed or in-progress segment
										// gives in-progress. Example: passed, in-progress,
										// untouched gives in-progress. A polyline with zero
										// segments counts as all passed, since 0 equals 0.
										Color inspectionColor = PipeInspectionColors.NOT_INSPECTED_COLOR;
										int inspectedCount = 0;
										int inProgressCount = 0;
										for (int i = 0; i < runPolyline.SegmentCount; i++)
										{
											var segment = runPolyline.GetSegment(i);
											if (segment.SegmentColor == PipeInspectionColors.RE_INSPECTION_COLOR)
											{
												inspectionColor = PipeInspectionColors.RE_INSPECTION_COLOR;
												break;
											}
											else if (segment.SegmentColor == PipeInspectionColors.FAILED_COLOR)
											{
												inspectionColor = PipeInspectionColors.FAILED_COLOR;
											}
											else if (segment.SegmentColor == PipeInspectionColors.ALL_PASSED_COLOR)
											{
												inspectedCount++;
											}
											else if (segment.SegmentColor == PipeInspectionColors.IN_PROGRESS_COLOR)
											{
												inProgressCount++;
											}
										}
										if (inspectionColor != PipeInspectionColors.FAILED_COLOR && inspectionColor != PipeInspectionColors.RE_INSPECTION_COLOR)
										{
											if (inspectedCount == runPolyline.SegmentCount)
											{
												inspectionColor = PipeInspectionColors.ALL_PASSED_COLOR;
											}
											else if (inProgressCount > 0 || inspectedCount > 0)
											{
												inspectionColor = PipeInspectionColors.IN_PROGRESS_COLOR;
											}
										}
										if (inspectionColor != PipeInspectionColors.NOT_INSPECTED_COLOR)
										{
											dicPolylineInspectionColors[runPolyline] = inspectionColor;
										}
									}
								}
							}
						}

						// Inspection lines use width 4 and per-segment colours unless a whole-line
						// colour replaces them.
						this._iTotalDrawnSegments = 0;
						this._iTotalCalculatedSegments = 0;
						for (int i = 0; !bCancel && i < lines.Count; i++)
						{
							if (_iTotalDrawnSegments >= _iMaxDrawLineSegments || _iTotalCalculatedSegments >= _iMaxCalculatedLineSegments)
							{
								if (m_PeekMessage.PeekMessage())
								{
									ThreadGetCommands(out bCancel, out bool bResume);
									if (bCancel)
									{
										break;
									}
									if (bResume)
									{
										ThreadWaitForResume(out bCancel);
										if (bCancel)
										{
											break;
										}
										if (lines == null)
										{
											break;
										}
									}
								}
								_iTotalDrawnSegments = 0;
								_iTotalCalculatedSegments = 0;
							}
							if (_clipExtent.IsBoxInView(lines[i].Boundary))
							{
								bool bUseInspectionColor = false;
								Color wholeLineColor = Color.Black;
								// Whole-line colours apply only in wide view and only to polylines
								// that received one above.
								if (bDrawInspectionObjects)
								{
									if (dicPolylineInspectionColors.ContainsKey(lines[i]))
									{
										bUseInspectionColor = true;
										wholeLineColor = dicPolylineInspectionColors[lines[i]];
									}
								}
								DrawJobPolyline(lines[i], g, true, 4.0f, bUseInspectionColor, wholeLineColor);
							}
							else
							{
								_iTotalCalculatedSegments++;
							}
						}
					}
				}

				// References are dropped before the point stage.
				lines = null;
				if (_listOfLines != null)
				{
					_listOfLines.Clear();
				}
				_listOfLines = null;

				_drawingStatus = ShapeDrawingStatus.drawingJobPoints;
				List<IGCPoint> points = null;

				// As with lines, index results are pre-clipped and the fallback loads every point.
				if (_spatialIndex != null)
				{
					points = _spatialIndex.FindPoints(_clipExtent).ToList();
				}
				else
				{
					points = this.GetShapeList<IGCPoint>(pointQuery.GetAllPoints);
				}
				Int32 drawnJobPoints = 0;
				Int32 calculatedJobPoints = 0;
				for (int i = 0; !bCancel && i < points.Count; i++)
				{
					if (drawnJobPoints >= _iMaxDrawPoints || calculatedJobPoints >= _iMaxCalculatedPoints)
					{
						if (m_PeekMessage.PeekMessage())
						{
							ThreadGetCommands(out bCancel, out bool bResume);
							if (bCancel)
							{
								break;
							}
							if (bResume)
							{
								ThreadWaitForResume(out bCancel);
								if (bCancel)
								{
									break;
								}
								if (points == null)
								{
									break;
								}
							}
						}
						drawnJobPoints = 0;
						calculatedJobPoints = 0;
					}

					//Do not draw node points in map
					if (MapOptionArgs.ShowDesignMap.BoolValue == false && points[i] is IGCUtilityNodePoint)
					{
						// Skipped node points count toward neither batch counter.
						continue;
					}

					if (_clipExtent.IsPointWithinExtents(points[i].Location) == false)
					{
						calculatedJobPoints++;
					}
					else
					{
						drawnJobPoints++;
						calculatedJobPoints++;
						var objDataGroup = points[i][PointAttributes.DataGroup];
						jobDataGroup dataGroup = jobDataGroup.Invalid;
						if (objDataGroup != null)
						{
							dataGroup = (jobDataGroup)objDataGroup;
						}
						// The record-type attribute picks the icon type; CP_Point is used when it
						// is missing.
						JOB_POINT_RECORD_TYPE jobPtRec = points[i][PointAttributes.RecordType] as JOB_POINT_RECORD_TYPE;
						jobPointRecType pointType = jobPointRecType.CP_Point;
						if (jobPtRec != null)
						{
							pointType = jobPtRec.ePointRecType;
						}
						DrawJobPoint(points[i], g, pointType, dataGroup);
					}
				}

				points = null;
				if (_listOfPoints != null)
				{
					_listOfPoints.Clear();
				}
				_listOfPoints = null;

				// Check points come last; passing the cancel flag lets a cancelled pass skip them.
				DrawCheckPoints(g, bCancel);
				points = null;
				if (_listOfPoints != null)
				{
					_listOfPoints.Clear();
				}
				_listOfPoints = null;
				// Reached even after a cancel, since cancelled stages only skip their loops.
				this._drawingStatus = ShapeDrawingStatus.drawingComplete;
			}
		}

		/// <summary>
		/// Removes the buffer margin from the clip rectangle before comparing. Example: clip width
		/// 300 with buffer 0.25 gives 300 / 1.5 = 200, which is wide on a CE device (over 100) but
		/// not on a desktop (needs over 200).
		/// </summary>
		private Boolean IsWideView()
		{
			if (this._transformer == null)
			{
				return false;
			}
			NLExtents clipRect = this._transformer.GetClipRect();
			double width = clipRect.Width / (1.0 + 2.0 * this._transformer.GetBuffer());
			double height = clipRect.Height / (1.0 + 2.0 * this._transformer.GetBuffer());
			bool bWideView = false;
			if (MainMapClass.theGUISettings.IsOnCEDevice())
			{
				bWideView = width > 100.0 || height > 100.0;
			}
			else
			{
				bWideView = width > 200.0 || height > 200.0;
			}
			return bWideView;
		}

		/// <summary>
		/// Draws, for each inspection run, its pipe points and then its node points, each with an
		/// icon and label. Every exit returns false.
		/// </summary>
		private bool DrawCheckPoints(Graphics g, Boolean cancel)
		{
			if (cancel || _map.EnableDrawCheckObjects == false)
			{
				return false;
			}
			if (this._transformer == null)
			{
				return false;
			}
			if (SCS900ShapeObjectDB.Instance.InspectionDataManager == null || SCS900ShapeObjectDB.Instance.InspectionDataManager.RunPolylines == null)
			{
				return false;
			}

			bool bWideView = IsWideView();

			List<SyncDataPoint> myPoints = null;
			Icon checkPtIcon = null;

			foreach (var polyline in SCS900ShapeObjectDB.Instance.InspectionDataManager.RunPolylines)
			{
				myPoints = SCS900ShapeObjectDB.Instance.InspectionDataManager.GetRunInspectionPipePoints(polyline).ToList();

				if (myPoints != null)
				{
					checkPtIcon = MainMapClass.theGUISettings.GetJobPointIcon(jobPointRecType.Shot_Point, jobDataGroup.Invalid);
					// During re-inspection the selected on-line design point's result id is looked
					// up; the pipe point with that id gets the re-inspect flag.
					Guid resultId = Guid.Empty;
					if (Framework.Data.GlobalData.bIsReinspection)
					{
						if (Framework.Data.GlobalData.designPtOnLine != null)
						{
							SCS900ShapeObjectDB.Instance.InspectionDataManager.GetDesignPointResultId(Framework.Data.GlobalData.designPtOnLine, out resultId);
						}
					}

					var drawnPipePoints = 0;
					var calculatedPipePoints = 0;
					foreach (var item in myPoints)
					{
						// The device point centres the icon, while the clip test uses world
						// coordinates.
						this._transformer.WorldToDevice(item.DesignPoint.Location, out Point point);
						NLExtents clipRect = _transformer.GetClipRect();
						if (clipRect.IsPointWithinExtents(item.DesignPoint.Location))
						{
							// Only in-view points advance these counters, so points out of view
							// never trigger a command poll.
							if (drawnPipePoints >= _iMaxDrawPoints || calculatedPipePoints >= _iMaxCalculatedPoints)
							{
								if (m_PeekMessage.PeekMessage())
								{
									ThreadGetCommands(out cancel, out bool bResume);
									if (cancel)
									{
										return false;
									}
									if (bResume)
									{
										ThreadWaitForResume(out cancel);
										if (cancel)
										{
											return false;
										}
									}
								}
								drawnPipePoints = 0;
								calculatedPipePoints = 0;
							}
							// Icon order: re-inspection, then failed, then other non-pass as
							// unknown, then passed, with the matching result id overriding all.
							// Only re-inspect and failed icons are forced to draw. With flags off
							// the shot-point icon is used.
							var IsDrawCheckPoint = false;
							if (MapOptionArgs.ShowCheckFlags.BoolValue)
							{
								if (item.Point.IsReinspection)
								{
									checkPtIcon = MainMapClass.theGUISettings.GetCheckedReInspectFlag();
									IsDrawCheckPoint = true;
								}
								else
								{
									if (item.InspectionResultType != jobInspectionResultType.Pass)
									{
										if (item.InspectionResultType == jobInspectionResultType.Fail)
										{
											checkPtIcon = MainMapClass.theGUISettings.GetCheckedFailedFlag();
											IsDrawCheckPoint = true;
										}
										else
										{
											checkPtIcon = MainMapClass.theGUISettings.GetCheckedUnknownFlag();
										}
									}
									else
									{
										checkPtIcon = MainMapClass.theGUISettings.GetCheckedPassedFlag();
									}
								}

								if (item.ResultId == resultId)
								{
									if (resultId != Guid.Empty)
									{
										checkPtIcon = MainMapClass.theGUISettings.GetCheckedReInspectFlag();
										IsDrawCheckPoint = true;
									}
								}
							}

							// Hiding check points ends the whole method at the first in-view
							// point, so later runs are not drawn.
							if (!MapOptionArgs.ShowCheckPts.BoolValue)
							{
								return false;
							}
							// In wide view only forced icons are drawn; the label is drawn either
							// way.
							if (IsDrawCheckPoint || bWideView == false)
							{
								g.DrawIcon(checkPtIcon, point.X - checkPtIcon.Width / 2, point.Y - checkPtIcon.Height / 2);
							}
							MapDrawJobPointOperation.DrawPointText(item.DesignPoint, g, _transformer, _pen);
							drawnPipePoints++;
							calculatedPipePoints++;
						}
					}
				}
				//design pts
				myPoints = SCS900ShapeObjectDB.Instance.InspectionDataManager.GetRunInspectionNodePoints(polyline).ToList();

				// Node points follow the same rules as pipe points, except the re-inspect match
				// uses the node's sync id.
				if (myPoints != null)
				{
					checkPtIcon = MainMapClass.theGUISettings.GetJobPointIcon(jobPointRecType.Shot_Point, jobDataGroup.Invalid);
					Guid designPtId = Guid.Empty;
					if (Framework.Data.GlobalData.bIsReinspection)
					{
						if (Framework.Data.GlobalData.designPtNode != null)
						{
							SCS900ShapeObjectDB.Instance.InspectionDataManager.GetDesignPointSyncId(Framework.Data.GlobalData.designPtNode, out designPtId);
						}
					}
					if (_transformer == null)
					{
						return false;
					}

					var drawnNodePoints = 0;
					var calculatedNodePoints = 0;
					foreach (var item in myPoints)
					{
						// Items without a design point have no location and are skipped uncounted.
						if (item.DesignPoint != null)
						{
							this._transformer.WorldToDevice(item.DesignPoint.Location, out Point point);

							NLExtents clipRect = this._transformer.GetClipRect();

							if (clipRect.IsPointWithinExtents(item.DesignPoint.Location))
							{
								if (drawnNodePoints >= _iMaxDrawPoints || calculatedNodePoints >= _iMaxCalculatedPoints)
								{
									if (m_PeekMessage.PeekMessage())
									{
										ThreadGetCommands(out cancel, out bool bResume);
										if (cancel)
										{
											return false;
										}
										if (bResume)
										{
											ThreadWaitForResume(out cancel);
											if (cancel)
											{
												return false;
											}
										}
									}
									drawnNodePoints = 0;
									calculatedNodePoints = 0;
								}

								var IsDrawDesignPoint = false;
								if (MapOptionArgs.ShowCheckFlags.BoolValue)
								{
									if (item.Point.IsReinspection)
									{
										checkPtIcon = MainMapClass.theGUISettings.GetCheckedReInspectFlag();
										IsDrawDesignPoint = true;
									}
									else
									{
										if (item.InspectionResultType != jobInspectionResultType.Pass)
										{
											if (item.InspectionResultType == jobInspectionResultType.Fail)
											{
												checkPtIcon = MainMapClass.theGUISettings.GetCheckedFailedFlag();
												IsDrawDesignPoint = true;
											}
											else
											{
												checkPtIcon = MainMapClass.theGUISettings.GetCheckedUnknownFlag();
											}
										}
										else
										{
											checkPtIcon = MainMapClass.theGUISettings.GetCheckedPassedFlag();
										}
									}
									if (item.SyncId == designPtId)
									{
										if (designPtId != Guid.Empty)
										{
											checkPtIcon = MainMapClass.theGUISettings.GetCheckedReInspectFlag();
											IsDrawDesignPoint = true;
										}
									}
								}
								if (!MapOptionArgs.ShowCheckPts.BoolValue)
								{
									return false;
								}
								if (IsDrawDesignPoint || bWideView == false)
								{
									g.DrawIcon(checkPtIcon, point.X - checkPtIcon.Width / 2, point.Y - checkPtIcon.Height / 2);
								}
								MapDrawJobPointOperation.DrawPointText(item.DesignPoint, g, _transformer, _pen);
								drawnNodePoints++;
								calculatedNodePoints++;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Invisible points are skipped; the check-objects setting is passed on so the shared
		/// operation can adjust its drawing.
		/// </summary>
		protected void DrawJobPoint(IGCPoint gcPoint, Graphics g, jobPointRecType recType, jobDataGroup dataGroup)
		{
			if (!gcPoint.IsVisible())
			{
				return;
			}
			MapDrawJobPointOperation.DrawJobPoint(gcPoint, g, _transformer, _pen, recType, dataGroup, _map.EnableDrawCheckObjects);
		}

		/// <summary>
		/// The line drawn in red from now on; passing null clears it.
		/// </summary>
		public void SetActiveMeasuredLine(IGCPolyline line)
		{
			_activeMeasuredLine = line;
		}

		/// <summary>
		/// Uses the shared or object pen with no whole-line colour.
		/// </summary>
		protected void DrawJobPolyline(IGCPolyline gcPolyline, Graphics g, Boolean bUseSegmentColor, float penWidth)
		{
			DrawJobPolyline(gcPolyline, g, bUseSegmentColor, penWidth, false, Color.Black);
		}

		/// <summary>
		/// Pen choice: the active measured line gets red at penWidth or 3; a whole-line colour gets
		/// its own pen; otherwise a non-empty object colour unlike the default gets one. All other
		/// cases use the shared default pen without penWidth. Temporary pens are disposed here.
		/// </summary>
		protected virtual void DrawJobPolyline(IGCPolyline gcPolyline, Graphics g, Boolean bUseSegmentColor, float penWidth, bool bUseWholeLineColor, Color wholeLineColor)
		{
			if (!gcPolyline.IsVisible())
			{
				return;
			}

			Pen pen = null;
			Pen drawingPen;
			if (this._activeMeasuredLine != gcPolyline)
			{
				if (!bUseWholeLineColor)
				{
					Color objColor = gcPolyline.GetColor();
					if (objColor.IsEmpty == false)
					{
						if (objColor != _pen.Color)
						{
							if (penWidth > 0.0f)
							{
								pen = new Pen(objColor, penWidth);
							}
							else
							{
								pen = new Pen(objColor);
							}
						}
					}
				}
				else
				{
					//use this color instead of segment color
					if (penWidth > 0.0f)
					{
						pen = new Pen(wholeLineColor, penWidth);
					}
					else
					{
						pen = new Pen(wholeLineColor);
					}
				}
			}
			else
			{
				pen = new Pen(Color.Red, penWidth > 0.0f ? penWidth : 3.0f);
			}

			drawingPen = _pen;
			if (pen != null)
			{
				drawingPen = pen;
			}

			MapDrawJobLineOperation.DrawJobLine(gcPolyline, g, _transformer, drawingPen, bUseSegmentColor && !bUseWholeLineColor, ref _iTotalDrawnSegments, ref _iTotalCalculatedSegments);

			if (pen != null)
			{
				pen.Dispose();
			}
		}

		/// <summary>
		/// Pauses the background pass and waits until it has stopped before drawing directly into
		/// the shared buffer, then resumes it.
		/// </summary>
		public void DrawPointImmediately(IGCPoint point)
		{
			if (this.IsInDetailMode())
			{
				return;
			}

			if (this._bitmapBuffer.GetHDC() == IntPtr.Zero)
			{
				return;
			}
			object objDataGroup = point[PointAttributes.DataGroup];
			jobDataGroup dataGroup = jobDataGroup.Invalid;
			if (objDataGroup != null)
			{
				dataGroup = (jobDataGroup)objDataGroup;
			}
			JOB_POINT_RECORD_TYPE jobPtRec = point[PointAttributes.RecordType] as JOB_POINT_RECORD_TYPE;
			jobPointRecType pointType = jobPointRecType.CP_Point;
			if (jobPtRec != null)
			{
				pointType = jobPtRec.ePointRecType;
			}
			this.Pause();
			this.WaitForPauseToFinish();
			using (Graphics g = Graphics.FromHdc(this._bitmapBuffer.GetHDC()))
			{
				DrawJobPoint(point, g, pointType, dataGroup);
			}
			Resume();
		}

		/// <summary>
		/// Same pause, draw and resume sequence as DrawPointImmediately, for one polyline with the
		/// default pen rules.
		/// </summary>
		public void DrawLineImmediately(IGCPolyline line)
		{
			if (this.IsInDetailMode())
			{
				return;
			}

			if (this._bitmapBuffer.GetHDC() == IntPtr.Zero)
			{
				return;
			}
			Pause();
			WaitForPauseToFinish();
			using (Graphics g = Graphics.FromHdc(this._bitmapBuffer.GetHDC()))
			{
				this.DrawJobPolyline(line, g, false, 0.0f);
			}
			Resume();
		}

		/// <summary>
		/// ImmediateDraw cancels the pass and suspends full redraws. StopImmediateDraw lifts that,
		/// queues a full-device update and starts a fresh pass.
		/// </summary>
		public override void OnHint(BlueBerryHint hint)
		{
			if (hint.Hint == (Int32)eReDrawHint.eReDrawHint_ImmediateDraw)
			{
				this.Cancel();
				this._IsImmediateAdding = true;
			}
			else if (hint.Hint == (Int32)eReDrawHint.eReDrawHint_StopImmediateDraw)
			{
				this._IsImmediateAdding = false;
				if (_commandTask != null)
				{
					_commandTask.AddUpdateRectangle(_deviceRect);
				}
				this.Start();
			}
		}

		/// <summary>
		/// Wraps the database point queries as parameterless methods so they fit ShapeListProvider
		/// and gain GetShapeList's retry handling.
		/// </summary>
		private sealed class ExtentPointQuery
		{
			public NLExtents Extent;

			public List<IGCPoint> GetControlPoints()
			{
				return MainMapClass.theShapeObjectDB.GetControlPoints(Extent).ToList();
			}

			public List<IGCPoint> GetStakeoutPoints()
			{
				return MainMapClass.theShapeObjectDB.GetStakeoutPoints(Extent).ToList();
			}

			public List<IGCPoint> GetAllPoints()
			{
				return MainMapClass.theShapeObjectDB.GetPoints(Extent).ToList();
			}
		}

		private delegate List<T> ShapeListProvider<T>() where T : IGCShapeObject;
		/// <summary>
		/// Stages of ThreadExecute, recorded in _drawingStatus as each one begins.
		/// </summary>
		protected enum ShapeDrawingStatus
		{
			drawingControlPoints,
			drawingStakePoints,
			drawingCheckPoints,
			drawingLines,
			drawingJobPoints,
			drawingComplete
		}
	}
}
