using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    public class MapShapeDatabaseSpatialIndexTask : BlueBerryThreadOnceTask
    {
        protected System.Drawing.Rectangle _deviceRect = new System.Drawing.Rectangle();
        protected double _minNodeArea = 10;
        protected SCS900MapUnmanaged.NativePeekMessage m_PeekMessage = new SCS900MapUnmanaged.NativePeekMessage();
        #region Quad Tree Code

        protected GCShapeSpatialIndex _QuadTree;

        /// <summary>
        /// This member holds the resulting data while the threaded job is running
        /// </summary>
        protected GCShapeSpatialIndex _ThreadedQuadTree;

        public IGCSpatialIndex SpatialIndex
        {
            get { return _QuadTree; }
        }

        protected IGCMapTransformer _transformer;

        //Hold the viewport clipping extent
        protected NLExtents _clipExtent;

        /// <summary>
        /// Holds the number of calculated segments(either inside or outside the clip region)
        /// This member works together with the maxpoints member.  By setting the maxpoints
        /// member we are able to execute the job in blocks and continue onwards when the threaded
        /// job resumes.
        /// </summary>
        protected int _iTotalCalculatedSegments;

        /// <summary>
        /// Holds a snapshot of the visible points from the database.  This
        /// collection will be exhausted as the point indexes are calculated.
        /// In order to process this collection in a time conscious basis the 
        /// maxpoints member is also used.
        /// </summary>
        protected List<IGCPoint> _listOfPoints;

        /// <summary>
        /// Holds the enumerated values for the list of points.  Once we 
        /// are working on the points we have to maintain the current position
        /// </summary>
        protected IEnumerator<IGCPoint> _gcPointEnumerator;

        /// <summary>
        /// Holds a snapshot of the visible lines from the database.  This
        /// collection will be exhausted as the lines are calculated.
        /// In order to process this collection in a time conscious basis the 
        /// maxpoints member is also used.
        /// </summary>
        protected List<IGCPolyline> _listOfLines;

        /// <summary>
        /// Holds the enumerated values for the list of lines.  Once we 
        /// are working on the lines we have to maintain the current position
        /// </summary>
        protected IEnumerator<IGCPolyline> _gcLineEnumerator;

        protected bool _IsImmediateAdding = false;
        protected bool _IsCalculatingLines;
        protected bool _IsCalculatingPoints;
        protected bool _ReCalculateAfterImmediateAdding;
        #endregion

        protected GCMapTaskStartChecker _mapActiveChecker;
        protected GCMap _Map;
        protected int _iObjectCount;
        protected int _maxBucketSize = 250;
        protected int m_iMaxObject = -1;
        protected const int _iMaxCalculatedPoints = 5000; //Max number of calculated points at a time
        protected const int _iMaxCalculatedLineSegments = 1000; //Max number of calculated lines at a time
        protected MapShapeDatabaseDrawTask _DrawingTask;

        public MapShapeDatabaseSpatialIndexTask(GCMap map)
        {
            _Map = map;
            _mapActiveChecker = new GCMapTaskStartChecker(_Map);
        }

        public MapShapeDatabaseDrawTask DrawingTask
        {
            set { _DrawingTask = value; }
        }

        public void SetActive()
        {
            if (_mapActiveChecker.RestartAfterMapActivated())
            {
                this.Start();
            }
        }

        public override void OnStarting()
        {
            // A permanent read-only lock on the shape database is requested before the job runs,
            // since the thread reads from it.
            Locks.SetPermanentLockRequest(MainMapClass.theShapeObjectDB.GetResourceLockId(),
                                          TasksOnBlueBerryResource.ResourceLockType.Readonly);
        }

        public override void Start()
        {
            // Start does not run the index job directly; it cancels any run and hands off to the
            // drawing task, which is expected to lead back to StartIndexingNow.
            this.Cancel();
            //Start dependant task
            _DrawingTask.StartSpatialIndexTask();
        }

        /// <summary>
        /// override the cancel method so we can clean up the data when we are canceling 
        /// the threaded job.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
        }

        /// <summary>
        /// Only start the indexing if we are able to start, otherwise we 
        /// will have to wait.  We don't want the mutiple thread to write
        /// to the same buffer by accident.
        /// </summary>
        public void StartIndexingNow()
        {
            this.Cancel();
            // The live tree is dropped before the start checks, so an early return leaves no index
            // until the next successful start.
            _QuadTree = null;
            if (!_mapActiveChecker.StartNow())
            {
                return;
            }
            // Indexing cannot run before SetTransformer has supplied a transformer and a clip
            // extent.
            if (_transformer == null)
            {
                return;
            }
            base.Start();
        }

        public void SetTransformer(IGCMapTransformer transformer, int width, int height)
        {
            _transformer = transformer;
            NLExtents newClip = _transformer.GetClipRect();
            NLExtents old = _clipExtent;
            // A rebuild is needed when there is no indexed extent yet, when the new view is not
            // fully inside it, when the view has shrunk to under a tenth of its width, or when a
            // left/right or top/bottom edge comes close to the indexed edge. For example, with a
            // view 80 wide, a horizontal gap below 10 on the nearer side triggers a rebuild.
            bool needRecalc = old == null;
            if (old != null)
            {
                needRecalc = needRecalc || !old.Contains(newClip);
                needRecalc = needRecalc || newClip.Width < old.Width / 10;
                needRecalc = needRecalc || Math.Min(Math.Abs(old.Left - newClip.Left), Math.Abs(old.Right - newClip.Right)
                                                    ) < newClip.Width / 8;
                needRecalc = needRecalc || Math.Min(Math.Abs(old.Top - newClip.Top), Math.Abs(old.Bottom - newClip.Bottom)
                                                    ) < newClip.Height / 8;
            }

            if (!needRecalc)
                return;
            // The stored extent is grown beyond the visible area so that small pans and zooms stay
            // inside it and skip a rebuild; only the grown extent is kept as _clipExtent.
            newClip.InflateExtents(newClip.Width * 2, newClip.Height * 2);
            _clipExtent = newClip;      // extend the extents
            NLLocation p1, p2;
            // The minimum node size is the view distance covered by 12 device pixels down from the
            // origin, so quad tree nodes never get much smaller than a screen feature.
            _transformer.DeviceToView(new System.Drawing.Point(0, 0), out p1);
            _transformer.DeviceToView(new System.Drawing.Point(0, 12), out p2);
            _minNodeArea = p1.Inverse(p2);
            // For example, with a clip width of 5000 the node size is never below 50, whatever the
            // zoom.
            if (_minNodeArea < _clipExtent.Width/100)
                // never use a node area below 1% of the clip width
                _minNodeArea = _clipExtent.Width/100;
            this.Start();
        }

        /// <summary>
        /// tThis member is used to execute the task within a thread.  This member 
        /// should be overriden if more functionality is required than what is offered 
        /// by the threaded job.
        /// </summary>
        protected override void ThreadExecute()
        {
            bool bIsCancelled;
            bool bPause;
            NLExtents newClip;

            if (_IsImmediateAdding)
            {
                // The task is currently adding an immediate add so we have to wait till the end
                // to restart this task.
                _ReCalculateAfterImmediateAdding = true;
                return;
            }

            // The new index is built in _ThreadedQuadTree while readers keep using _QuadTree;
            // OnStopped swaps them once the job has run through.
            _ThreadedQuadTree = new GCShapeSpatialIndex(_clipExtent, _minNodeArea, _maxBucketSize);
            _iObjectCount = 0;
            bIsCancelled = false;
            newClip = new NLExtents();

            //Get all the polylines from the datatable and process them
            if ((_QuadTree != null) && (_QuadTree.Extent.Contains(_clipExtent)))
            {
                _gcLineEnumerator = _QuadTree.FindLines(_clipExtent).GetEnumerator();
            }
            else
            {
                _gcLineEnumerator = MainMapClass.theShapeObjectDB.GetPolylines().GetEnumerator();
            }

            _iTotalCalculatedSegments = 0;
            _IsCalculatingLines = true;
            _IsCalculatingPoints = false;
            while (_gcLineEnumerator.MoveNext())
            {
                // The pause and cancel commands are checked only once per 1000 counted segments,
                // and only when PeekMessage reports a message. The counter is reset either way, so
                // the check waits for another full block.
                if (_iTotalCalculatedSegments >= _iMaxCalculatedLineSegments)
                {
                    if (m_PeekMessage.PeekMessage())
                    {
                        this.ThreadGetCommands(out bIsCancelled, out bPause);
                        if (bIsCancelled)
                        {
                            break;
                        }
                        if (bPause)
                        {
                            this.ThreadWaitForResume(out bIsCancelled);
                            if (bIsCancelled)
                            {
                                break;
                            }
                            // The enumerator may have been cleared while the job was paused; leave
                            // the loop instead of dereferencing it.
                            if (_gcLineEnumerator == null)
                            {
                                break;
                            }
                        }
                    }
                    _iTotalCalculatedSegments = 0;
                }

                // CalculateJobPolyline sets bIsCancelled itself; it turns true only when the
                // object cap is reached.
                this.CalculateJobPolyline(_gcLineEnumerator.Current, false, _ThreadedQuadTree, ref bIsCancelled);
                if (bIsCancelled)
                {
                    break;
                }
            }
            _gcLineEnumerator = null;
            if (_listOfLines != null)
            {
                _listOfLines.Clear();
            }
            _listOfLines = null;

            int iNumberOfPointsCalculated = 0;
            _IsCalculatingLines = false;
            _IsCalculatingPoints = true;
            // A point enumerator left over from an earlier run is resumed rather than restarted.
            if (_gcPointEnumerator == null)
            {
                if ((_QuadTree != null) && (_QuadTree.Extent.Contains(_clipExtent)))
                {
                    _gcPointEnumerator = _QuadTree.FindPoints(_clipExtent).GetEnumerator();
                }
                else
                {
                    _gcPointEnumerator = MainMapClass.theShapeObjectDB.GetAllPoints(newClip).GetEnumerator();
                }
            }

            // Points are checked for commands every 5000 points, with no PeekMessage gate, unlike
            // lines.
            while ((!bIsCancelled) && (_gcPointEnumerator.MoveNext()))
            {
                if (iNumberOfPointsCalculated >= _iMaxCalculatedPoints)
                {
                    this.ThreadGetCommands(out bIsCancelled, out bPause);
                    if (bIsCancelled)
                    {
                        break;
                    }
                    if (bPause)
                    {
                        this.ThreadWaitForResume(out bIsCancelled);
                        if (bIsCancelled)
                        {
                            break;
                        }

                        if (_gcPointEnumerator == null)
                        {
                            break;
                        }
                    }
                    iNumberOfPointsCalculated = 0;
                }
                // Also covers the enumerator being cleared from another caller between iterations.
                if (_gcPointEnumerator == null)
                {
                    break;
                }

                iNumberOfPointsCalculated++;
                this.CalculateJobPoint(_gcPointEnumerator.Current, _ThreadedQuadTree, ref bIsCancelled);
            }
            _gcPointEnumerator = null;

            if (_listOfPoints != null)
            {
                _listOfPoints.Clear();
            }
            _listOfPoints = null;

            _IsCalculatingLines = false;
            _IsCalculatingPoints = false;
        }

        //This member is called when the task stops and is used for clean up
        public override void OnStopped()
        {
            base.OnStopped();
            //Switch tree members if we are not stopped
            if (!IsFinished)
            {
                _QuadTree = _ThreadedQuadTree;
            }
            _ThreadedQuadTree = null;
        }

        protected void CalculateJobPoint(IGCPoint gcPoint, GCShapeSpatialIndex index,
                                          ref bool isCancelled)
        {
            NLExtents extent = new NLExtents();
            NLLocation pt;

            // Points are converted to view coordinates first, and only those inside the clip
            // extent go into the index.
            _transformer.WorldToView(gcPoint.Location, out pt);
            if (_clipExtent.IsPointWithinExtents(pt))
            {
                extent.AddPoint(pt);
                //Add the new item to the tree
                index.Insert(new GCShapeQuadTreeItem {Extent = extent, ShapeObject = gcPoint});

                _iObjectCount++;

                // m_iMaxObject is -1 by default, which disables the cap. Once the cap is reached
                // the run is cancelled and the partial tree is discarded, so the swap in OnStopped
                // leaves no index.
                if ((m_iMaxObject > 0) && (_iObjectCount >= m_iMaxObject))
                {
                    isCancelled = true;
                    _ThreadedQuadTree = null;
                }
            }
        }

        protected virtual void CalculateJobPolyline(IGCPolyline gcPolyline, bool bCheckExisting,
                                                    GCShapeSpatialIndex index, ref bool isCancelled)
        {
            // The flag is reset on every call, so a cancel the caller passes in is not carried
            // through.
            isCancelled = false;
            NLLocation pt1, pt2;

            for (int i = 0; i < gcPolyline.SegmentCount; i++)
            {
                IGCSegment segment = gcPolyline.GetSegment(i);
                if (segment.Type == SegmentType.Linear)
                {
                    NLExtents extentLinear = new NLExtents();
                    _transformer.WorldToView(segment.Point1.Location, out pt1);
                    _transformer.WorldToView(segment.Point2.Location, out pt2);
                    // ClipLine trims both ends to the clip extent; the stored extent covers only
                    // the visible part of the segment.
                    if (!_clipExtent.ClipLine(ref pt1, ref pt2))
                    {
                        // line clipper filtered out the entire line
                        _iTotalCalculatedSegments++;
                        continue;
                    }
                    extentLinear.AddPoint(pt1);
                    extentLinear.AddPoint(pt2);

                    // Keep track of how many line indexes were calculated.  This is used
                    // Since we can pause the calculation so that it can be done on a
                    // time consious basis, this also allows us to clean up this threaded
                    // job if it has not finished from the last iteration.
                    if (bCheckExisting)
                    {
                        //Remove it if we have to
                        if (index.Query(null, e => (e.ShapeObject == gcPolyline) && (e.SegmentObject == segment)).
                                Count() > 0)
                        {
                            _iTotalCalculatedSegments++;
                            continue;
                        }
                    }

                    //Add the new item to the tree
                    index.Insert(new GCShapeQuadTreeItem
                                     {Extent = extentLinear, ShapeObject = gcPolyline, SegmentObject = segment});
                }
                else if (segment.Type == SegmentType.Arc)
                {
                    //This segment is an arc
                    IGCArcSegment arcSegment = segment as IGCArcSegment;
                    //Form the extent of the circle
                    NLExtents extentCircle = new NLExtents();
                    double cExtRadius; // radius of the arc
                    double cSeg0Start; // segment start direction to center from 0.0 -2pi
                    double cSeg0End; // segment end direction to center from 0.0 -2pi
                    // The radius and the start and end directions are measured from the arc
                    // centre; the end call is used only for its direction.
                    cExtRadius = arcSegment.RadiusPoint.Inverse(arcSegment.Point1.Location, out cSeg0Start);
                    arcSegment.RadiusPoint.Inverse(arcSegment.Point2.Location, out cSeg0End);

                    // The endpoints alone do not bound an arc that passes an axis extreme, so the
                    // extent of the arc sweep is merged in when the radius is not zero.
                    extentCircle.AddPoint(arcSegment.Point1.Location);
                    extentCircle.AddPoint(arcSegment.Point2.Location);
                    if (!NLMath.IsZeroDistance(cExtRadius))
                    {
                        // add the argument into the expanded extent, may calc into the wrap around
                        ArcClipper arcClipper = new ArcClipper();
                        extentCircle.UnionExtents(arcClipper.GetArcExtent(arcSegment.RadiusPoint, cExtRadius,
                                                                          cSeg0Start, cSeg0End,
                                                                          (arcSegment.Left
                                                                               ? ArcDirection.Counterclockwise
                                                                               : ArcDirection.Clockwise)));
                    }

                    // The world box of the arc is turned into view coordinates by its two corners
                    // and cut to the clip extent. An empty result means no part of the arc can be
                    // visible.
                    _transformer.WorldToView(new NLLocation(extentCircle.Left, extentCircle.Top), out pt1);
                    NLExtents canvasRect = new NLExtents();
                    canvasRect.AddPoint(pt1);
                    _transformer.WorldToView(new NLLocation(extentCircle.Right, extentCircle.Bottom), out pt2);
                    canvasRect.AddPoint(pt2);
                    canvasRect.Intersect(_clipExtent);

                    if (canvasRect.IsEmpty())
                    {
                        // reject entire circle's argument
                        _iTotalCalculatedSegments++;
                        continue;
                    }
                    // Conduct a query on the tree to see if the item has already
                    // been added
                    if (bCheckExisting)
                    {
                        //Remove it if we have to
                        if (index.Query(null, e => (e.ShapeObject == gcPolyline) && (e.SegmentObject == segment)).
                                Count() > 0)
                        {
                            _iTotalCalculatedSegments++;
                            continue;
                        }
                    }

                    //Add the new item to the tree
                    index.Insert(new GCShapeQuadTreeItem
                                     {Extent = canvasRect, ShapeObject = gcPolyline, SegmentObject = segment});
                }
                else
                {
                    // Segments that are neither linear nor arc are counted toward the block size
                    // but not indexed.
                    _iTotalCalculatedSegments++;
                    continue;
                }

                //Count this point as one
                _iObjectCount++;
                if ((m_iMaxObject > 0) && (_iObjectCount >= m_iMaxObject))
                {
                    isCancelled = true;
                    _ThreadedQuadTree = null;
                    return;
                }

                // Every segment, whether indexed, clipped away, or skipped, counts toward the
                // 1000-segment block checked in ThreadExecute.
                _iTotalCalculatedSegments++;
            }
            return;
        }

        /// <summary>
        /// Add a point to the spatial index immediatley.  We have to pause the threaded task
        /// if it is currently running before we are able to add the point via this member
        /// </summary>
        public void AddPointImmediately(IGCPoint point)
        {
            // The background job is paused so the immediate insert does not interleave with its
            // writes to the same tree.
            this.Pause();
            bool bIsCancelled = false;
            // While a rebuild is in progress the point goes into the tree being built, since that
            // tree replaces _QuadTree when the job ends. Otherwise it goes into the live tree, and
            // with no tree at all it is dropped.
            if (_ThreadedQuadTree != null)
            {
                //We are calculating lines still so we need to write to that tree
                CalculateJobPoint(point, _ThreadedQuadTree, ref bIsCancelled);
            }
            else if (_QuadTree != null)
            {
                CalculateJobPoint(point, _QuadTree, ref bIsCancelled);
            }
            this.Resume();
        }

        /// <summary>
        /// Add a line to the spatial index immediatley.  We have to pause the threaded task
        /// if it is currently running before we are able to add the line via this member
        /// </summary>
        public void AddLineImmediately(IGCPolyline line)
        {
            this.Pause();
            bool bIsCancelled = false;
            // Lines are added with duplicate checking because the running job may also reach this
            // line.
            if (_ThreadedQuadTree != null)
            {
                //We are calculating lines still so we need to write to that tree
                CalculateJobPolyline(line, true, _ThreadedQuadTree, ref bIsCancelled);
            }
            else if (_QuadTree != null)
            {
                CalculateJobPolyline(line, true, _QuadTree, ref bIsCancelled);
            }
            this.Resume();
        }

        public override void OnHint(BlueBerryHint hint)
        {
            if (hint.Hint == (int)eReDrawHint.eReDrawHint_ImmediateDraw)
            {
                // Hint 1 cancels indexing, drops the live tree, and marks immediate adding so that
                // a ThreadExecute that starts meanwhile returns at once.
                this.Cancel();
                _QuadTree = null;
                _IsImmediateAdding = true;
            }
            else if (hint.Hint == (int)eReDrawHint.eReDrawHint_StopImmediateDraw)
            {
                // Hint 2 clears the flag and starts again through Start.
                _IsImmediateAdding = false;

                this.Start();
            }
        }
    }
}
