/*
 * Renders a road cross-section view into an off-screen native bitmap on a worker thread, then
 * composites that bitmap onto the map's background bitmap. The setters for the cross section,
 * alignment shape, tangent points, transformer and window size each cancel any running pass before
 * changing the shared fields. The first three setters restart drawing themselves only when no
 * command task is attached and the bitmap has a device context. Start erases the buffer, launches
 * ThreadExecute through the base thread task and then starts any command task. ThreadExecute
 * paints the cross section, the alignment and the tangent points; OutputToDeviceContext then adds
 * the graphic drawer's items and blits the buffer transparently onto the target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Driver.Instrument;
using Brimeto.SCS900.UI;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
    public class MapDrawXSectionTask : BlueBerryTask.BlueBerryThreadOnceTask, IMapDrawTask
    {
        /// <summary>
        /// Its items are drawn into the buffer only in OutputToDeviceContext, on top of whatever
        /// the worker thread has already rendered.
        /// </summary>
        protected GCMapGraphicDrawer _graphicDrawer = new GCMapGraphicDrawer();
        /// <summary>
        /// Converts world and view coordinates to buffer pixels. The drawing code uses it without a
        /// null check, so SetTransformer or StartDraw must set it before a pass runs.
        /// </summary>
        protected IGCMapTransformer _transformer = null;
        /// <summary>
        /// While this is non-null, SetXSection, SetAlignmentShape and SetAlignmentTangentPoints
        /// only store their data and leave restarting to the caller; Start also starts this task.
        /// </summary>
        protected GCMapDrawCommandTask _commandTask = null;
        protected IGCUIControl _control = null;
        protected IGCXSection _xSection = null;
        protected SCS900Polyline m_Polyline = null;
        /// <summary>
        /// A private copy filled by SetAlignmentTangentPoints, so later changes to the caller's
        /// dictionary do not reach the drawing thread.
        /// </summary>
        protected Dictionary<StationPoint, AlignmentPointType> m_TangentPoints = new Dictionary<StationPoint, AlignmentPointType>();
        /// <summary>
        /// CheckForCancel polls it to see pending messages; ThreadExecute resets it at the start of
        /// every pass.
        /// </summary>
        protected NativePeekMessage m_PeekMessage = new NativePeekMessage();
        public IGCMapGraphicDrawer GraphicDrawer { get { return _graphicDrawer; } }

        /// <summary>
        /// The off-screen surface every pass draws into, sized to the control plus a margin on each
        /// side. It is null after ResetBuffer until SetWindowControl or StartDraw creates it again.
        /// </summary>
        protected NativeBackgroundBitmap _bitmapBuffer = new NativeBackgroundBitmap();
        /// <summary>
        /// Only Width and Height are used, to remember the control size so SetWindowControl can
        /// skip an unchanged resize.
        /// </summary>
        protected Rectangle _deviceRect = new Rectangle();
        /// <summary>
        /// Solid pen for cross-section lines; DrawAlignmentShape temporarily replaces it with a
        /// brown pen.
        /// </summary>
        protected Pen _pen = new Pen(Color.Black, 1);

        /// <summary>
        /// Used for base segments whose two end points are both visible; the constructor makes it
        /// dotted.
        /// </summary>
        protected Pen _penForDottedLine = new Pen(Color.Black, 1);

        protected Brush _brushForNode = new SolidBrush(Color.DarkGreen);
        public MapDrawXSectionTask()
        {
            _penForDottedLine.DashStyle = DashStyle.Dot;
        }

        /// <summary>
        /// Detail mode has no effect here: both methods are empty and IsInDetailMode reports false.
        /// </summary>
        public void EnterDetailMode()
        {
        }
        public void LeaveDetailMode()
        {
        }
        public bool IsInDetailMode()
        {
            return false;
        }
        public bool IsShortUninterruptableTask()
        {
            return true;
        }

        /// <summary>
        /// After this, Start, ThreadExecute's caller and OutputToDeviceContext do nothing until
        /// SetWindowControl or StartDraw creates a new bitmap.
        /// </summary>
        public void ResetBuffer()
        {
            if (_bitmapBuffer != null)
            {
                _bitmapBuffer.Dispose();
                _bitmapBuffer = null;
            }
        }
        public override void OnStarting()
        {
        }

        public override void Start()
        {
            // Stops any pass still running, so the buffer is not erased while a thread is drawing
            // into it.
            Cancel();

            #region DEBUG
            // Without a bitmap or its device context there is nothing to draw on, so the thread is
            // never started.
            if (_bitmapBuffer == null)
                return;
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;
            #endregion

            // Clears to the background color set in SetWindowControl, so each pass starts from an
            // empty, fully transparent-keyed buffer.
            _bitmapBuffer.Erase();
            base.Start();
            if (_commandTask != null)
                _commandTask.Start();
        }
        /// <summary>
        /// Returns early when there is nothing to show: no cross section, no alignment shape, no
        /// tangent points and an empty graphic drawer.
        /// </summary>
        public void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap)
        {
            #region DEBUG
            if (_bitmapBuffer == null)
                return;
            if ((_xSection == null) && (m_Polyline == null) && (m_TangentPoints.Count <= 0) && _graphicDrawer.IsEmpty())
                return;
            #endregion

            // The drawer paints into the buffer itself, not into the target, so its items stay in
            // the buffer until the next Start erases it.
            if (!_graphicDrawer.IsEmpty())
            {
                _graphicDrawer.SetDeviceContext(_bitmapBuffer.GetHDC());
                _graphicDrawer.SetTransformer(_transformer, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight());
                _graphicDrawer.SetupDrawing();
                _graphicDrawer.Draw();
                _graphicDrawer.FinishDrawing();
            }

            // The buffer's background color is the transparency key, so only drawn pixels cover
            // the destination; source and destination share the same origin and size.
            backgroundBitmap.TransparentBlt(0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(), _bitmapBuffer.GetHDC(), 0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(), _bitmapBuffer.GetBackgroundColor());
        }

        /// <summary>
        /// Sizes the buffer to width + 2*iBufferX by height + 2*iBufferY; for example a 320x240
        /// control with margins 40 and 30 gives a 400x300 bitmap. When the bitmap and the
        /// remembered control size already match, the call returns and keeps the existing drawing.
        /// </summary>
        public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
        {
            #region DEBUG
            if ((_bitmapBuffer != null) &&
                (_bitmapBuffer.GetWidth() == width + iBufferX * 2) &&
                (_bitmapBuffer.GetHeight() == height + iBufferY * 2) &&
                (width == _deviceRect.Width) &&
                (height == _deviceRect.Height))
            {
                return;
            }
            #endregion

            // Cancels before the bitmap is recreated, so a running pass never draws into a surface
            // being replaced.
            Cancel();

            _control = mapControl;
            if (_bitmapBuffer == null)
                _bitmapBuffer = new NativeBackgroundBitmap();
            _bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);

            _deviceRect.Width = width;
            _deviceRect.Height = height;


            // The background color is read from the global map settings on each resize; it also
            // serves as the transparency key in OutputToDeviceContext.
            _bitmapBuffer.SetBackgroundColor(NLWinAPI.ColorToRGB(MainMapClass.theMaps.XSectionBackgroundColor));

            _bitmapBuffer.Erase();
        }

        public void SetTransformer(IGCMapTransformer transformer)
        {
            Cancel();
            _transformer = transformer;
        }

        /// <summary>
        /// Stores the command task and, when a buffer exists, the transformer, then calls Start.
        /// When the buffer is null, a new empty bitmap is created instead and the transformer is
        /// not stored; Start then returns early if that bitmap has no device context.
        /// </summary>
        public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
        {
            Cancel();

            _commandTask = commandTask;

            if (_bitmapBuffer != null)
            {
                _transformer = transformer;
            }
            else
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }

            Start();
        }

        public IGCXSection GetXSection()
        {
            return _xSection;
        }

        public SCS900Polyline GetAlignmentShape()
        {
            return m_Polyline;
        }


        /// <summary>
        /// Replaces the cross section and redraws at once only when there is no command task and
        /// the bitmap has a device context; otherwise the next Start picks up the new value.
        /// </summary>
        public void SetXSection(IGCXSection xSection)
        {
            Cancel();

            _xSection = xSection;

            if (_commandTask != null)
                return;
            if (_bitmapBuffer == null)
                return;
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;

            Start();
        }

        public void SetAlignmentShape(SCS900Polyline polySeg)
        {
            Cancel();

            m_Polyline = polySeg;

            if (_commandTask != null)
                return;
            if (_bitmapBuffer == null)
                return;
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;

            Start();
        }

        /// <summary>
        /// Copies the entries instead of keeping the caller's reference; null clears every point.
        /// The restart rules match SetXSection.
        /// </summary>
        public void SetAlignmentTangentPoints(Dictionary<StationPoint, AlignmentPointType> tangentPoints)
        {
            Cancel();

            m_TangentPoints.Clear();
            if (tangentPoints != null)
            {
                foreach (StationPoint key in tangentPoints.Keys)
                {
                    m_TangentPoints[key] = tangentPoints[key];
                }
            }

            if (_commandTask != null)
                return;
            if (_bitmapBuffer == null)
                return;
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;

            Start();
        }
        /// <summary>
        /// Static, so one counter is shared by every instance and the sampling counts calls across
        /// all of them.
        /// </summary>
        static uint uiCancelCounter = 0;
        const int kCancelSampleRate = 10;
        /// <summary>
        /// Only every tenth call really checks: counter values 0, 10 and 20 pass the modulo test,
        /// and the others return false at once. While messages are pending, it returns true on a
        /// cancel request or on a cancel that arrives while paused, and false if the task has
        /// stopped running.
        /// </summary>
        bool CheckForCancel()
        {
            if ((uiCancelCounter++ % kCancelSampleRate) != 0) return false;
            if (m_PeekMessage == null) return false;

            while (m_PeekMessage.PeekMessage())
            {
                if (!IsRunning)
                    return false;

                ThreadGetCommands(out bool bCancelRequest, out bool bPause);
                if (bCancelRequest)
                    return true;
                if (bPause)
                {
                    ThreadWaitForResume(out bCancelRequest);
                    if (bCancelRequest)
                        return true;
                }
            }
            return false;
        }
        protected bool DrawAlignmentShape(Graphics g, SCS900Polyline alignmentShape)
        {
            // The view distance between device points (0,0) and (0,1) is the size of one pixel in
            // view units; it is passed on as the arc tessellation step.
            NLLocation unitClientPixel = new NLLocation(), originalClientPixel;
            _transformer.DeviceToView(new Point(0, 0), out originalClientPixel);

            _transformer.DeviceToView(new Point(0, 1), out unitClientPixel);
            double dDeviceUnitInView = originalClientPixel.Inverse(unitClientPixel);

            // Swapping the field lets DrawAlignmentSegment use _pen. The finally block disposes
            // the brown pen and restores the original, even on a cancel return or an exception.
            Pen penOrg = _pen;
            _pen = new Pen(System.Drawing.Color.Brown, 2);
            try
            {
                foreach (SCS900PLineSegment segment in alignmentShape.GetSegments())
                {
                    // Returns true as soon as a cancel is seen, leaving the remaining segments
                    // undrawn.
                    if (CheckForCancel())
                        return true;
                    DrawAlignmentSegment(g, segment, dDeviceUnitInView);
                }
            }
            finally
            {
                _pen.Dispose();
                _pen = penOrg;
            }

            return false;
        }

        /// <summary>
        /// Line segments are clipped by WorldToDeviceLineX and drawn only when part of them is
        /// visible. Arc segments are clipped and tessellated, and any other segment type draws
        /// nothing.
        /// </summary>
        protected void DrawAlignmentSegment(Graphics g, SCS900PLineSegment segment, double dDeviceUnitInView)
        {
            if (segment.Type == SegmentType.Line)
            {
                Point begin, end;
                if (_transformer.WorldToDeviceLineX(segment.V1, segment.V2, out begin, out end, true))
                {
                    g.DrawLine(_pen, begin.X, begin.Y, end.X, end.Y);
                }
                return;
            }
            else if (segment.Type == SegmentType.Arc)
            {
                NLArcSegment arcSeg = segment as NLArcSegment;

                NLExtents rectClip = _transformer.GetClipRect();
                double r, startAngle, endAngle;
                // Radius and start angle are measured from the centre to V2, and a zero radius
                // skips the arc. Radius and end angle are then measured to V1, so r ends up as the
                // distance to V1.
                r = arcSeg.RadiusPoint.Inverse(arcSeg.V2, out startAngle);
                if (NLMath.IsZeroDistance(r))
                    return;
                r = arcSeg.RadiusPoint.Inverse(arcSeg.V1, out endAngle);

                ArcClipper arcClipper = new ArcClipper();
                // Left arcs run clockwise and the rest counter-clockwise; the clipper splits the
                // arc into the pieces inside the clip rectangle, and each piece is drawn
                // separately.
                arcClipper.ClipArcToBox(rectClip, arcSeg.RadiusPoint, r, startAngle, endAngle, (arcSeg.Left ? ArcDirection.CW : ArcDirection.CCW));

                foreach (ArcClipSolution solution in arcClipper.GetSolutions())
                {
                    // The centre is copied into a 2D point; adding the zero vector below leaves it
                    // at the radius point.
                    VCOORD ptTemp = new VCOORD();
                    ptTemp.z = 0.0;    // to make it 2D

                    ptTemp.x = arcSeg.RadiusPoint.x;
                    ptTemp.y = arcSeg.RadiusPoint.y;

                    VCOORD estimatedArcExtreme = new VCOORD();
                    estimatedArcExtreme.x = 0;
                    estimatedArcExtreme.y = 0;

                    VCOORD estimatedArcCenter = ptTemp;
                    estimatedArcCenter += estimatedArcExtreme;

                    List<VCOORD> arcList = new List<VCOORD>();

                    // Turns the clipped arc into polyline points spaced about one pixel apart,
                    // using dDeviceUnitInView as the step.
                    NLMath.ConvertArcToPLine(estimatedArcCenter,
                                            r,
                                            solution.StartAngle,
                                            solution.EndAngle,
                                            (arcSeg.Left ? ArcDirection.CW : ArcDirection.CCW),
                                            dDeviceUnitInView,
                                            arcList);

                    // DrawLines needs at least two points; a shorter list draws nothing.
                    if (arcList.Count() >= 2)
                    {
                        Point[] ptList = new Point[arcList.Count()];

                        int iPtIdx = 0;
                        foreach (VCOORD point in arcList)
                        {
                            Point ptDevice;

                            _transformer.WorldToDevice(new NLLocation(point.x, point.y, point.z), out ptDevice);
                            ptList[iPtIdx++] = ptDevice;
                        }

                        g.DrawLines(_pen, ptList);
                    }
                }
            }
        }

        protected bool DrawAlignmentTangentPoints(Graphics g, Dictionary<StationPoint, AlignmentPointType> tangentPoints)
        {
            // Markers are skipped entirely when the view spans more than 150 units in either
            // direction, so they appear only when zoomed in.
            if (_transformer.GetViewExtent().Width > 150) return false;
            if (_transformer.GetViewExtent().Height > 150) return false;

            Brush brushFill = new SolidBrush(MainMapClass.theMaps.XSectionBackgroundColor);
            Brush brushBlack = new SolidBrush(Color.Black);
            Pen pen = new Pen(MainMapClass.theMaps.TangentPointColor);
            NLExtents extent = _transformer.GetClipRect();

            // bValid is indexed by enumeration order. Both loops walk the same unchanged
            // dictionary, so index i always names the same entry. A PI is marked when some PC has
            // the same station after rounding to five decimals; for example, stations 100.000001
            // and 100.000004 both round to 100.00000.
            bool[] bValid = new bool[tangentPoints.Count];
            int i = 0;
            foreach (KeyValuePair<StationPoint, AlignmentPointType> pair in tangentPoints)
            {
                if (pair.Value == AlignmentPointType.PI)
                {
                    foreach (KeyValuePair<StationPoint, AlignmentPointType> followPair in tangentPoints)
                    {
                        if (followPair.Value == AlignmentPointType.PC)
                        {
                            if (Math.Round(pair.Key.Station, 5) != Math.Round(followPair.Key.Station, 5))
                                continue;

                            bValid[i] = true;
                            break;
                        }
                    }
                }
                else
                {
                    bValid[i] = false;
                }
                i++;
            }

            // now draw it
            i = 0;
            foreach (KeyValuePair<StationPoint, AlignmentPointType> pair in tangentPoints)
            {
                if (!extent.IsPointWithinExtents(pair.Key.Point))
                {
                    // Points outside the clip rectangle are skipped, but i still advances to stay
                    // aligned with bValid.
                    i++;
                    continue;
                }
                Point point;
                _transformer.WorldToDevice(pair.Key.Point, out point);

                switch (pair.Value)
                {
                    // A PC is drawn as a 6 px ring around a 4 px fill in the background color. A
                    // PI is drawn as a filled black dot only when no PC shares its station, so a
                    // coinciding PC marker shows alone. Other types draw nothing.
                    case AlignmentPointType.PC:
                        g.FillEllipse(brushFill, point.X - 2, point.Y - 2, 4, 4);
                        g.DrawEllipse(pen, point.X - 3, point.Y - 3, 6, 6);
                        break;
                    case AlignmentPointType.PI:
                        if (!bValid[i])
                        {
                            g.FillEllipse(brushBlack, point.X - 3, point.Y - 3, 6, 6);
                            g.DrawEllipse(pen, point.X - 3, point.Y - 3, 6, 6);
                        }
                        break;
                    default:
                        break;
                }
                i++;
            }
            pen.Dispose();
            brushFill.Dispose();
            brushBlack.Dispose();
            return false;
        }

        /// <summary>
        /// Runs on the worker thread started by Start. It paints in this order: centre-line image,
        /// subgrade base lines, border lines with nodes and slope labels, a fallback centre dot,
        /// the alignment shape and the tangent points. Later items paint over earlier ones.
        /// </summary>
        protected override void ThreadExecute()
        {
            m_PeekMessage.Reset();

            #region DEBUG
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;
            #endregion

            // Wraps the buffer's device context; disposing it at the end of the block ends the
            // pass's drawing.
            using (Graphics g = System.Drawing.Graphics.FromHdc(_bitmapBuffer.GetHDC()))
            {
                if (_xSection != null)
                {
                    NLExtents extent = _xSection.GetBaseXSectionExtent();

                    if (!extent.IsEmpty())
                    {
                        // top limit
                        double top = extent.Top;

                        // left base point
                        _transformer.WorldToDevice(new NLLocation(0, top), out Point ptLeftBase);

                        // The image is centred horizontally on world x = 0 and placed 5 pixels
                        // plus its own height above the extent's top, so it sits above the
                        // section.
                        NLSmartBitmap imgCL = MainMapClass.theGUISettings.GetCLImage();

                        if (imgCL != null)
                            imgCL.Draw(g, ptLeftBase.X - imgCL.Width / 2, ptLeftBase.Y - imgCL.Height - 5);
                    }

                    // Base lines are drawn only when a subgrade value is set. Each pair of
                    // neighbouring points is projected onto the section plane and clipped. A
                    // segment with a hidden end point uses the solid pen, and one with both ends
                    // visible uses the dotted pen.
                    if (StakeoutRoadSettingWorkflowArgs.RoadSubgrade.DoubleValue != 0)
                    {
                        foreach (IGCPolyline polyline in _xSection.GetBasePolylines(uint.MaxValue))
                        {
                            for (int i = 1; i < polyline.PointCount; i++)
                            {
                                NLLocation nPt1, nPt2;
                                _xSection.XSectionPlane.MapPointOntoXSection(((INLPointLocation)polyline.GetPoint(i - 1)).Location, out nPt1);
                                _xSection.XSectionPlane.MapPointOntoXSection(((INLPointLocation)polyline.GetPoint(i)).Location, out nPt2);

                                if (_transformer.WorldToDeviceLineX(nPt1, nPt2, out Point begin, out Point end, true))
                                {
                                    if (!polyline.GetPoint(i - 1).IsVisible() || !polyline.GetPoint(i).IsVisible())
                                    {
                                        g.DrawLine(_pen, begin.X, begin.Y, end.X, end.Y);
                                    }
                                    else
                                    {
                                        g.DrawLine(_penForDottedLine, begin.X, begin.Y, end.X, end.Y);
                                    }

                                }
                            }
                        }


                    }

                    // Counts border polylines so a centre-line dot can be drawn when there are
                    // none.
                    int nPolylineCount = 0;

                    // border
                    foreach (IGCPolyline polyline in _xSection.GetPolylines(uint.MaxValue))
                    {
                        nPolylineCount++;

                        for (int i = 1; i < polyline.PointCount; i++)
                        {
                            NLLocation nPt1, nPt2;
                            _xSection.XSectionPlane.MapPointOntoXSection(((INLPointLocation)polyline.GetPoint(i - 1)).Location, out nPt1);
                            _xSection.XSectionPlane.MapPointOntoXSection(((INLPointLocation)polyline.GetPoint(i)).Location, out nPt2);

                            // With no subgrade every segment is drawn; otherwise only segments
                            // with both end points visible are drawn. A slope label is added only
                            // for segments that pass this test.
                            if ((StakeoutRoadSettingWorkflowArgs.RoadSubgrade.DoubleValue == 0) || (polyline.GetPoint(i - 1).IsVisible() && polyline.GetPoint(i).IsVisible()))
                            {
                                if (_transformer.WorldToDeviceLineX(nPt1, nPt2, out Point begin, out Point end, true))
                                {
                                    g.DrawLine(_pen, begin.X, begin.Y, end.X, end.Y);
                                }


                                // for arrow
                                DrawLength(g, _transformer, nPt1, nPt2);
                            }

                            // The first point gets its dot only at i == 1, and later steps dot
                            // only the end point, so each visible vertex is dotted once.
                            if (i == 1)
                            {
                                if (polyline.GetPoint(i - 1).IsVisible())
                                {
                                    _transformer.WorldToDevice(nPt1, out Point ptFill);
                                    g.FillEllipse(_brushForNode, ptFill.X - 2, ptFill.Y - 2, 4, 4);
                                }
                            }

                            if (polyline.GetPoint(i).IsVisible())
                            {
                                _transformer.WorldToDevice(nPt2, out Point ptFill);
                                g.FillEllipse(_brushForNode, ptFill.X - 2, ptFill.Y - 2, 4, 4);
                            }
                        }
                    }

                    if (nPolylineCount == 0)
                    {
                        // Reached only when no border polyline was returned; the validity check
                        // keeps an invalid projected point from being dotted.
                        _xSection.XSectionPlane.MapPointOntoXSection(_xSection.GetCenterLineLocation(), out NLLocation ptCenter);
                        if (ptCenter.IsValid())
                        {
                            _transformer.WorldToDevice(ptCenter, out Point ptFill);
                            g.FillEllipse(_brushForNode, ptFill.X - 2, ptFill.Y - 2, 4, 4);
                        }
                    }

                }

                // The alignment and tangent points are drawn even without a cross section. A
                // cancel reported by DrawAlignmentShape does not stop the tangent points from
                // being drawn.
                if (m_Polyline != null)
                {
                    DrawAlignmentShape(g, m_Polyline);
                }

                if (m_TangentPoints.Count > 0)
                {
                    DrawAlignmentTangentPoints(g, m_TangentPoints);
                }
            }
        }

        /// <summary>
        /// Labels a segment with its slope when the map option is on. The sign is chosen so the
        /// slope reads outward from the centre line at x = 0. For example, Pt1(-4,1) and Pt2(-2,2)
        /// give (1-2)/(-2) = 0.5, negated to -0.5; the mirror pair (2,2) and (4,1) gives (1-2)/2 =
        /// -0.5.
        /// </summary>
        private void DrawLength(Graphics Gr, IGCMapTransformer Transformer, NLLocation Pt1, NLLocation Pt2)
        {
            if (Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowCrossSectionSlope.BoolValue == false)
                return;

            double dSlope = 0;
            string slopeText = string.Empty;

            // A segment that crosses x = 0 is split at the interpolated crossing. For example,
            // Pt1(-2,0) and Pt2(2,4) give a crossing y of 0 + 2*(4/4) = 2. The left half's slope
            // is (0-2)/(-2) = 1, negated to -1, and the right half's is (4-2)/2 = 1.
            if (Pt1.x < 0 && Pt2.x > 0)
            {
                // the segment crosses the center line: label each side separately
                double dCrossX = 0;
                double dCrossY = Pt1.y + (0 - Pt1.x) * ((Pt2.y - Pt1.y) / (Pt2.x - Pt1.x));

                double d_denominator = Pt1.x - dCrossX;
                dSlope = (Pt1.y - dCrossY) / d_denominator;
                dSlope = -dSlope;
                slopeText = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.AlignmentItem).ToString(dSlope).ToString();

                DrawArrow(Gr, Transformer, Pt1, new NLLocation(dCrossX, dCrossY), slopeText);

                d_denominator = Pt2.x - dCrossX;
                dSlope = (Pt2.y - dCrossY) / d_denominator;
                slopeText = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.AlignmentItem).ToString(dSlope).ToString();

                DrawArrow(Gr, Transformer, new NLLocation(dCrossX, dCrossY), Pt2, slopeText);
                return;
            }

            // Pt1 strictly left and Pt2 at or left of the centre uses the left-side rule; every
            // other case, including Pt1 at or right of x = 0, uses the right-side rule.
            if (Pt1.x < 0 && Pt2.x <= 0)
            {
                double d_denominator = Pt1.x - Pt2.x;
                // A denominator smaller than 0.00001 in size is replaced by positive 0.00001, so a
                // nearly vertical segment gives a very large slope instead of dividing by zero.
                if (Math.Abs(d_denominator) < 0.00001)
                    d_denominator = 0.00001;

                dSlope = (Pt1.y - Pt2.y) / d_denominator;
                dSlope = -dSlope;
            }
            else
            {
                double d_denominator = Pt2.x - Pt1.x;
                if (Math.Abs(d_denominator) < 0.00001)
                    d_denominator = 0.00001;

                dSlope = (Pt2.y - Pt1.y) / d_denominator;
            }
            slopeText = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.AlignmentItem).ToString(dSlope).ToString();

            DrawArrow(Gr, Transformer, Pt1, Pt2, slopeText);
        }


        /// <summary>
        /// Draws the text centred on the clipped segment's device midpoint, rotated along the
        /// segment. Nothing is drawn when the segment is clipped away entirely.
        /// </summary>
        private void DrawArrow(Graphics Gr, IGCMapTransformer Transformer, NLLocation Pt1, NLLocation Pt2, string strText)
        {
            if (Transformer.WorldToDeviceLineX(Pt1, Pt2, out Point ptBegin, out Point ptEnd, true) == false)
                return;

            int iWidth = ptEnd.X - ptBegin.X;
            int iHeight = ptEnd.Y - ptBegin.Y;
            int iLength = (int)Math.Sqrt(iWidth * iWidth + iHeight * iHeight);


            //calculate font size
            int iFontSize = iLength;

            // The size shares the segment's pixel length among the characters. For example, a 100
            // px segment with 5 characters gives 15, capped to 14, while a 40 px segment gives 6
            // and draws nothing.
            iFontSize = (int)((double)iLength / strText.Length * 0.75);

            // too small to be readable
            if (iFontSize < 7)
                return;

            // Our maximum font size is 14
            iFontSize = Math.Min(14, iFontSize);

            //calculate center point
            Point ptCenter = new Point();
            ptCenter.X = (ptBegin.X + ptEnd.X) / 2;
            ptCenter.Y = (ptBegin.Y + ptEnd.Y) / 2;

            // get rotating angle
            double dRotateAngle = 0;
            Pt1.Inverse(Pt2, out dRotateAngle);
            // Turning the angle by pi when Pt1 lies right of Pt2 keeps the text upright and
            // reading left to right; Mod2PI then brings the angle back into its range.
            if (Pt1.x > Pt2.x)  //  this means it rotate more than 90 degree
                dRotateAngle = dRotateAngle + Math.PI;


            dRotateAngle = NLMath.Mod2PI(dRotateAngle);

            using (Brush brush = new SolidBrush(Color.FromArgb(135, 135, 135)))
            using (Font fontArrow = new Font(FontFamily.GenericMonospace, iFontSize, FontStyle.Regular))
            {

                // Create a new NLLocation to indicate where to create and draw font
                NLLocation nPt = new NLLocation(0, 0);

                // The label is shifted iFontSize pixels perpendicular to the segment. The y part
                // is subtracted because device y grows downward.
                NLLocation nFontWidth = nPt.Traverse2D(dRotateAngle - Math.PI / 2, iFontSize);


                ptCenter.X += (int)nFontWidth.x;
                ptCenter.Y -= (int)nFontWidth.y;

                StringFormat formatArrow = new StringFormat();
                formatArrow.Alignment = StringAlignment.Center;
                formatArrow.LineAlignment = StringAlignment.Center;
                formatArrow.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;


                // get angle angle reading (horizontal line 0 angle pointing to right)
                int iDir = (int)(dRotateAngle * 180 / Math.PI);

                // The container saves the transform state, so the offset and rotation apply only
                // to this label; RestoreDeviceContext ends the container.
                GraphicsContainer container = Gr.BeginContainer();

                OffsetDeviceContext(Gr, ptCenter.X, ptCenter.Y);

                RotateDeviceContext(Gr, iDir);

                DrawFont(Gr, strText, fontArrow, brush, formatArrow);

                RestoreDeviceContext(Gr, container);
            }

        }

        /// <summary>
        /// Looks up, by reflection, a method on the Graphics object that takes two floats and whose
        /// name comes from XorTextTransform.XorChars, then invokes it with the label centre.
        /// </summary>
        private void OffsetDeviceContext(object Gr, int xPos, int yPos)
        {
            Type typ = Gr.GetType();

            object[] parameters = new object[2];
            parameters[0] = (float)xPos;
            parameters[1] = (float)yPos;

            System.Reflection.MethodBase performMethod = typ.GetMethod(XorTextTransform.XorChars("", 61669), new Type[] { typeof(float), typeof(float) });
            performMethod.Invoke(Gr, parameters);
        }

        /// <summary>
        /// Invokes RotateTransform by reflection; the rotation is added after the offset, so the
        /// text turns about ptCenter.
        /// </summary>
        private void RotateDeviceContext(object Gr, int Degree)
        {
            Type typ = Gr.GetType();
       
            object[] parameters = new object[1];
            parameters[0] = (float)(-Degree);

            System.Reflection.MethodBase performMethod = typ.GetMethod("RotateTransform", new Type[] { typeof(float) });
            performMethod.Invoke(Gr, parameters);
        }

        /// <summary>
        /// Invokes DrawString(string, Font, Brush, float, float, StringFormat) by reflection at the
        /// transformed origin (0,0). The slots are filled out of order, but the finished array
        /// matches the signature, and the centre alignments centre the text on ptCenter.
        /// </summary>
        private void DrawFont(object Gr, string str, Font font, Brush brush, StringFormat format)
        {
            Type typ = Gr.GetType();

            object[] parameters = new object[6];
            parameters[0] = str;
            parameters[1] = font;
            parameters[3] = (float)0;
            parameters[4] = (float)0;

            parameters[2] = brush;

            System.Reflection.MethodBase performMethod = typ.GetMethod("DrawString",
                                                                        new Type[] { typeof(string),
                                                                                     typeof(System.Drawing.Font),
                                                                                     typeof(System.Drawing.Brush),
                                                                                     typeof(System.Single),
                                                                                     typeof(System.Single),
                                                                                     typeof(System.Drawing.StringFormat)});

            
            parameters[5] = format;
            performMethod.Invoke(Gr, parameters);
        }

        /// <summary>
        /// Ending the container restores the transform in place before BeginContainer, so the next
        /// label starts from an unrotated state.
        /// </summary>
        private void RestoreDeviceContext(object Gr, GraphicsContainer container)
        {
            System.Reflection.MethodBase m = Gr.GetType().GetMethod("EndContainer");
            m.Invoke(Gr, new object[] { container });
        }
    }
}
