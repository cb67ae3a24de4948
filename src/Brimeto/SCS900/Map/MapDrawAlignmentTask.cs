/*
 * Draws road alignments (line and arc segments) into an off-screen native bitmap on a background
 * thread, then copies that bitmap onto the map. Each alignment can also carry direction arrows,
 * cross-section lines, markers and tangent points. The setters call Cancel, update
 * AlignmentDictionary and call Start again, and Start runs ThreadExecute, which passes each
 * alignment through DrawMapAlignment. Every drawing loop polls IsDrawingCancelled so a long draw
 * can stop early. SetWindowControl sizes the buffer and StartDraw supplies the transformer and
 * command task, and no drawing starts until a buffer with a device context exists.
 * OutputToDeviceContext then runs the graphic drawer into the buffer and copies the buffer onto
 * the caller's bitmap with transparency.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Collections.Generic;


using System.Linq;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Data;
using Brimeto.Notelib;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Converter;

namespace Brimeto.SCS900.Map
{
    public class MapDrawAlignmentTask : BlueBerryThreadOnceTask, IMapDrawTask
    {
        // NativePeekMessage is used to interrupt the long running thread
        protected SCS900MapUnmanaged.NativePeekMessage m_PeekMessage = new SCS900MapUnmanaged.NativePeekMessage();
        /// <summary>
        /// Off-screen bitmap that ThreadExecute draws into. It is disposed and set to null by
        /// ResetBuffer and Dispose, and recreated by SetWindowControl or StartDraw, so every user
        /// checks it for null and for a zero device context.
        /// </summary>
        protected SCS900MapUnmanaged.NativeBackgroundBitmap _bitmapBuffer = new SCS900MapUnmanaged.NativeBackgroundBitmap();
        
        /// <summary>
        /// Only Width and Height are used. They hold the visible size last passed to
        /// SetWindowControl, without the buffer margins, so repeated calls with the same size can
        /// skip rebuilding the bitmap.
        /// </summary>
        protected Rectangle _deviceRect = new Rectangle();
        
        /// <summary>
        /// Pen for alignment segments. DrawAlignmentShape may swap it for a temporary pen while one
        /// alignment is drawn and restores it in its finally block.
        /// </summary>
        protected Pen _pen = new Pen(Color.Brown, 2.0f);
        protected Pen _penCrossSectionLine = new Pen(Color.Brown, 1.5f);
        protected Pen _penBackgroundAlignments = new Pen(Color.Black, 1.5f);
        protected Pen _penCrossSectionCircle = new Pen(Color.Magenta);
        /// <summary>
        /// Maps world, view and device coordinates. It is set by SetTransformer or StartDraw and is
        /// read throughout the drawing thread.
        /// </summary>
        protected IGCMapTransformer _transformer;
        
        /// <summary>
        /// Started after this task in Start. Its presence is one of the conditions the setters test
        /// before restarting drawing.
        /// </summary>
        protected GCMapDrawCommandTask _commandTask;
        // the graphic drawer draw all graphic in _bitmapBuffer
        protected GCMapGraphicDrawer _graphicDrawer = new GCMapGraphicDrawer();
        public IGCMapGraphicDrawer GraphicDrawer
        {
            get
            {
                return this._graphicDrawer;
            }
        }
        /// <summary>
        /// The map control from the last SetWindowControl call. A different control passed there
        /// resets GlobalData.bHideRefLineCrossSections.
        /// </summary>
        protected IGCUIControl _control;

        // only add which need to be drawn
        // any modification to this should check for task cancel.
        protected Dictionary<string, MapDrawAlignment> AlignmentDictionary = new Dictionary<string, MapDrawAlignment>();
        
        public IGCUIControl Control
        {
            get
            {
                return this._control;
            }
        }

        /// <summary>
        /// Read by DrawCrossSectionLines together with GlobalData.bHideRefLineCrossSections. Both
        /// must allow it before any cross-section line is drawn.
        /// </summary>
        private bool m_bShowCrossSectionLines = true;
        public bool ShowCrossSectionLines
        {
            get
            {
                return m_bShowCrossSectionLines;
            }
            set
            {
                // The same pattern as the other setters: cancel, change state, and restart only
                // when a command task and a buffer with a device context exist.
                Cancel();
                m_bShowCrossSectionLines = value;
                if ( this._commandTask == null ||
                     this._bitmapBuffer == null ||
                     this._bitmapBuffer.GetHDC() == IntPtr.Zero )
                    return;
                Start();
            }
        }
        
        /// <summary>
        /// While true, ThreadExecute returns at once, so Start still erases the buffer but nothing
        /// is drawn into it.
        /// </summary>
        protected bool m_bInDetailMode = false;
        /// <summary>
        /// Tangent points are drawn only when the view extent is at most 150 by 150 view units in
        /// both directions.
        /// </summary>
        const double m_dFarViewExtentWidth = 150;
        const double m_dFarViewExtentHeight = 150;

        /// <summary>
        /// Static, so the IsDrawingCancelled call count is shared by every instance of this class.
        /// </summary>
        private static uint m_nCounter = 0;
        
        public MapDrawAlignmentTask()
        {

        }
        /// <summary>
        /// Disposes the native buffer and the four shared pens. A pen that DrawAlignmentShape
        /// swapped in is put back before that method returns, so these are the ones in the fields.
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
                _pen.Dispose();
                _penCrossSectionLine.Dispose();
                _penBackgroundAlignments.Dispose();
                _penCrossSectionCircle.Dispose();
            }
            base.Dispose(isDisposing);
        }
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
        /// Convenience overload that passes a null state to each call of the action.
        /// </summary>
        private void ForEachAlignment(Action<MapDrawAlignment, string, object> action)
        {

            ForEachAlignment(action, null);
        }
        /// <summary>
        /// Enumerates AlignmentDictionary directly, so the action must not add or remove entries
        /// while it runs.
        /// </summary>
        private void ForEachAlignment(Action<MapDrawAlignment, string, object> action, object state)
        {
            foreach ( KeyValuePair<string,MapDrawAlignment> pair in AlignmentDictionary )
                action( pair.Value, pair.Key, state );
        }
        /// <summary>
        /// True only when every alignment has fewer than 50 horizontal segments. An empty
        /// dictionary also gives true.
        /// </summary>
        public bool IsShortUninterruptableTask()
        {
            bool bShortAlignments = true;
            ForEachAlignment( (alignment, id, unused) =>
                {
                    bShortAlignments =         
                        bShortAlignments &&
                        alignment.AlignmentShape.GetHSegmentCount() < 50;
                } );
            return bShortAlignments;
        }
        // call this after any map change
        public void ResetBuffer()
        {
            if ( _bitmapBuffer != null )
            {
                _bitmapBuffer.Dispose();
                _bitmapBuffer = null;
            }
        }
        public override void OnStarting()
        {

        }

        /// <summary>
        /// Calls Cancel first, then restarts only with a usable buffer. It clears the bitmap and
        /// the graphic drawer's temporary operations before the thread runs, so each run redraws
        /// from an empty buffer.
        /// </summary>
        public override void Start()
        {
            // pre-empt!!
            Cancel();
            if(this._bitmapBuffer != null && this._bitmapBuffer.GetHDC() != IntPtr.Zero)
            {
                this._bitmapBuffer.Erase();
                _graphicDrawer.RemoveTemporaryDrawingOperations();
                base.Start();
                if( _commandTask != null )
                    this._commandTask.Start();
            }
        }
         
        /// <summary>
        /// Returns without copying when no alignment has horizontal segments or cross-section
        /// lines. Otherwise it replays the graphic drawer's operations into the buffer with the
        /// current transformer and buffer size. It then copies the buffer with TransparentBlt,
        /// which treats the buffer's background color as transparent so only drawn pixels reach
        /// backgroundBitmap.
        /// </summary>
        public void OutputToDeviceContext(SCS900MapUnmanaged.NativeBackgroundBitmap backgroundBitmap)
        {
            if( this._bitmapBuffer == null )
                return;

            bool bHaveObjectsToDraw = false;
            // The OR short-circuits, so once one alignment has content the remaining counts are
            // not evaluated.
            ForEachAlignment( (alignment, id, unused) =>
                {
                    bHaveObjectsToDraw =
                        bHaveObjectsToDraw ||
                        alignment.AlignmentShape.GetHSegmentCount() > 0
                        || alignment.ListOfCrossSectionLines.Count() > 0;
                } );

            if(!bHaveObjectsToDraw)
                return;

            if ( !_graphicDrawer.IsEmpty() )
            {
                this._graphicDrawer.SetDeviceContext(this._bitmapBuffer.GetHDC());
                this._graphicDrawer.SetTransformer(this._transformer, this._bitmapBuffer.GetWidth(), this._bitmapBuffer.GetHeight());
                this._graphicDrawer.SetupDrawing();
                this._graphicDrawer.Draw();
                this._graphicDrawer.FinishDrawing();
            }
            backgroundBitmap.TransparentBlt(0, 0, this._bitmapBuffer.GetWidth(), this._bitmapBuffer.GetHeight(), this._bitmapBuffer.GetHDC(), 0, 0, this._bitmapBuffer.GetWidth(), this._bitmapBuffer.GetHeight(), this._bitmapBuffer.GetBackgroundColor());
        }

        /// <summary>
        /// The buffer is the visible size plus a margin on each side. For example, width 800 with
        /// iBufferX 100 gives a bitmap 1000 pixels wide.
        /// </summary>
        public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
        {
            if(_control != mapControl)
                GlobalData.bHideRefLineCrossSections = false;

            // Same visible size and same margins: keep the existing bitmap and only record the new
            // control.
            if(this._bitmapBuffer != null && this._deviceRect.Width == width && this._deviceRect.Height == height)
            {
                if(this._bitmapBuffer.GetWidth() == width + iBufferX * 2 && this._bitmapBuffer.GetHeight() == height + iBufferY * 2)
                {
                    _control = mapControl;
                    return;
                }
            }

            // cancel waiting and pause threads
            Cancel();

            _control = mapControl;

            if (this._bitmapBuffer == null)
                this._bitmapBuffer = new SCS900MapUnmanaged.NativeBackgroundBitmap();
            this._bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);
            // This background color is also the transparency key used by OutputToDeviceContext.
            this._bitmapBuffer.SetBackgroundColor(Notelib.NLWinAPI.ColorToRGB(MainMapClass.theMaps.BackgroundColor));
            this._bitmapBuffer.Erase();
            this._deviceRect.Width = width;
            this._deviceRect.Height = height;
        }

        public void SetTransformer(IGCMapTransformer transformer)
        {
            // it does not need the value of transfomer immediately
            Cancel();
            this._transformer = transformer;
        }
        /// <summary>
        /// Cancels, stores the transformer and command task, makes sure a buffer object exists, and
        /// then calls Start, which checks the buffer's device context before drawing.
        /// </summary>
        public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
        {
            Cancel();
            this._transformer = transformer;
            this._commandTask = commandTask;
            if (this._bitmapBuffer == null)
                this._bitmapBuffer = new SCS900MapUnmanaged.NativeBackgroundBitmap();
            Start();
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public SCS900Polyline GetAlignmentShape(string id)
        {
            if (AlignmentDictionary.ContainsKey(id))
                return AlignmentDictionary[id].AlignmentShape;
            return null;
        }

        public SCS900Polyline[] GetAlignmentShapes()
        {
            List<SCS900Polyline> alignmentShapes =
                new List<SCS900Polyline>( AlignmentDictionary.Count );
            ForEachAlignment( (alignment, id, unused) =>
                {
                    alignmentShapes.Add( alignment.AlignmentShape );
                } );
            return alignmentShapes.ToArray();
        }

        // set Alignment ShapePath
        // polyseg - can be null.
        public void SetAlignmentShape(string id, SCS900Polyline polySeg)
        {
            Cancel();
            if ( id == null )
            {
                AlignmentDictionary.Clear();
            }
            else
            {
                if ( polySeg == null )
                {
                    if ( AlignmentDictionary.ContainsKey( id ) )
                        AlignmentDictionary.Remove( id );
                }
                else
                    AlignmentDictionary[id] = new MapDrawAlignment( polySeg );

            }

            if ( this._commandTask == null ||
                 this._bitmapBuffer == null ||
                 this._bitmapBuffer.GetHDC() == IntPtr.Zero )
                return;
            Start();
        }
        /// <summary>
        /// Does nothing for an id that is not in the dictionary. A null list leaves the alignment
        /// with no cross-section lines.
        /// </summary>
        public void SetAlignmentCrossSectionLines(
            string id, 
            List<SCS900Polyline> listOfCrossSectionLines )
        {
            Cancel();
            if ( !AlignmentDictionary.ContainsKey( id ) ) return;
            var alignmentInfo = AlignmentDictionary[id];
            
            alignmentInfo.ListOfCrossSectionLines.Clear();
            if ( listOfCrossSectionLines != null )
                alignmentInfo.ListOfCrossSectionLines.AddRange( listOfCrossSectionLines );

            if ( this._commandTask == null ||
                 this._bitmapBuffer == null ||
                 this._bitmapBuffer.GetHDC() == IntPtr.Zero )
                return;
            Start();
        }
        public void SetAlignmentTangentPoints(
            string id, 
            Dictionary<Framework.Data.StationPoint, Brimeto.SCS900.Framework.Data.AlignmentPointType> tangentPoints )
        {
            Cancel();
            if ( !AlignmentDictionary.ContainsKey( id ) ) return;
            MapDrawAlignment alignmentInfo = AlignmentDictionary[id];

            // Clear empties the dictionary the alignment currently holds. A non-null argument is
            // then stored by reference, not copied, so later changes the caller makes to it show
            // up in the next draw.
            alignmentInfo.TangentPoints.Clear();
            if ( tangentPoints != null )
                alignmentInfo.TangentPoints = tangentPoints;

            if ( this._commandTask == null ||
                 this._bitmapBuffer == null ||
                 this._bitmapBuffer.GetHDC() == IntPtr.Zero )
                return;
            Start();
        }
         
        /// <summary>
        /// Runs on the task's thread. The Graphics object wraps the buffer's device context and is
        /// disposed in finally even if drawing throws.
        /// </summary>
        protected override  void ThreadExecute()
        {
            this.m_PeekMessage.Reset();
            if(IsInDetailMode())
                return;
            if(this._bitmapBuffer.GetHDC() == IntPtr.Zero)
                return;

            Graphics g = Graphics.FromHdc(this._bitmapBuffer.GetHDC());
            try
            {
                bool aborted = false;
                ForEachAlignment( (alignment, id, unused) =>
                    {
                        // Once one alignment reports cancellation, the short-circuit skips
                        // DrawMapAlignment for every remaining alignment.
                        aborted =
                            aborted ||
                            DrawMapAlignment( g, alignment, id );
                    } );
            }
            finally
            {
                if(g != null)
                    g.Dispose();
            }
        }
        /// <summary>
        /// Returns true when drawing should stop. It looks at the message queue only on every tenth
        /// call: after a check the counter is set to 1, so calls at counter values 1 to 9 return
        /// false and the call at 10 checks again. A pending message leads to the base command
        /// check, and if a pause is requested the method blocks in ThreadWaitForResume and reports
        /// whether a cancel arrived meanwhile.
        /// </summary>
        private bool IsDrawingCancelled()
        {
            // look at the message queue only on every tenth call
            UInt32 nInital = MapDrawAlignmentTask.m_nCounter++ % 10;
            if(nInital != 0)
                return false;
            MapDrawAlignmentTask.m_nCounter = 1;
            if(!m_PeekMessage.PeekMessage())
                return false;
            bool bCancel;
            bool bWaitForResume;
            base.ThreadGetCommands(out bCancel, out bWaitForResume);
            if(bCancel)
                return true;
            if(!bWaitForResume)
                return false;
            base.ThreadWaitForResume(out bCancel);
            return bCancel;
        }
        /// <summary>
        /// Draws in a fixed order: shape, arrows, cross-section lines, markers (only for the
        /// XorChars id with key 57721), then tangent points. The first part that reports
        /// cancellation ends the method with true.
        /// </summary>
        protected bool DrawMapAlignment(Graphics g, MapDrawAlignment mapAlignment, string id)
        {
            if(DrawAlignmentShape(g, mapAlignment.AlignmentShape, id))
                return true;

            // That same id gets the inspection line color for its arrows and markers; every other
            // id uses the design line color.
            Color clrArrow;
            if(id == XorTextTransform.XorChars("", 57721))
            {
                clrArrow = MainMapClass.theMaps.InspectionLineColor;
            }
            else
            {
                clrArrow = MainMapClass.theMaps.DesignLineColor;
            }

            if(DrawAlignmentArrows(g, mapAlignment.AlignmentShape, mapAlignment.MapStationToLocation, clrArrow))
                return true;

            if(DrawCrossSectionLines(g, mapAlignment.ListOfCrossSectionLines))
                return true;

            if(id == XorTextTransform.XorChars("", 57721))
            {
                if(DrawInspectionLineMarkers(g, mapAlignment.AlignmentShape, clrArrow))
                    return true;
            }

            if(DrawAlignmentTangentPoints(g, mapAlignment.TangentPoints))
                return true;

            return false;

        }

        /// <summary>
        /// Walks the segments and stops at the first one that is not an InspectionLineSegment.
        /// dPixelDistance adds up squared device lengths until the first marker is drawn, so the
        /// 150 limit applies to squared pixels; a single segment must be longer than about 12.2
        /// pixels. Tangent segments add to that sum but get no marker.
        /// </summary>
        private bool DrawInspectionLineMarkers(Graphics g, SCS900Polyline alignmentShape, Color color)
        {
            bool bMeasureDistance = true;
            double dMinPixelDistance = 150;
            double dPixelDistance = 0;
            foreach(SCS900PLineSegment segment in alignmentShape.GetSegments())
            {
                if(IsDrawingCancelled())
                    return true;
                InspectionLineSegment line = segment as InspectionLineSegment;
                if(line == null)
                    return false;

                if(bMeasureDistance)
                {
                    Point tempPoint1;
                    _transformer.ViewToDevice(line.V1, out tempPoint1);
                    Point tempPoint2;
                    _transformer.ViewToDevice(line.V2, out tempPoint2);
                    dPixelDistance += Math.Pow(tempPoint1.X - tempPoint2.X, 2) + Math.Pow(tempPoint1.Y - tempPoint2.Y, 2);
                }
                if(line.IsTangentSegment)
                    continue;

                double dLineAngle;
                segment.V1.Inverse(segment.V2, out dLineAngle);
                dLineAngle = Brimeto.SCS900.Framework.Converter.Formatters.Instance.AdjustForGridDirection(dLineAngle);
                Point tempPoint;
                if(!_transformer.ViewToDevice(segment.V2, out tempPoint))
                    continue;
                if(this._transformer.IsRotating())
                {
                    dLineAngle = dLineAngle + this._transformer.GetRotationAngle() - Math.PI;
                }
                // Stops the whole method, not just this segment, while the measured length is
                // still too short. After the first marker, measurement stops and the sum stays at
                // or above the limit.
                if(dPixelDistance < dMinPixelDistance)
                    return false;
                DrawInspectionLine(g, color, tempPoint, -dLineAngle);
                bMeasureDistance = false;
            }
            return false;
        }
        
        /// <summary>
        /// Draws a 20-pixel, three-point stroke centred on point. It is vertical at angle 0 and is
        /// rotated about point by dLineAngle.
        /// </summary>
        protected void DrawInspectionLine(Graphics g,Color color, Point point,double dLineAngle)
        {
            using(Pen pen = new Pen(color, 3))
            {
                var coords = new Point[3];
                NLLocation location = new NLLocation(point.X, point.Y);
                NLLocation ptLoc_A = new NLLocation(point.X, point.Y - 10);
                NLLocation ptLoc_B = new NLLocation(point.X, point.Y + 10);
                NLMath.RotatePointAroundPoint(location, ref ptLoc_A, dLineAngle);
                NLMath.RotatePointAroundPoint(location, ref ptLoc_B, dLineAngle);
                coords[0].X = (int)ptLoc_A.x; coords[0].Y = (int)ptLoc_A.y;
                coords[1].X = (int)location.x; coords[1].Y = (int)location.y;
                coords[2].X = (int)ptLoc_B.x; coords[2].Y = (int)ptLoc_B.y;
                g.DrawLines(pen, coords);
            }
        }

        /// <summary>
        /// Returns false without drawing for the XorChars 57721 id when
        /// EnableDrawInspectionAlignment is off. Otherwise it may replace _pen: the background
        /// color for the XorChars 63443 id, a 4-pixel brown pen when check objects are enabled, and
        /// a 4-pixel inspection color pen for the 57721 id. originalPen keeps the field's own pen,
        /// each temporary pen is disposed when replaced, and finally restores the original.
        /// </summary>
        protected bool DrawAlignmentShape(Graphics g, SCS900Polyline alignmentShape,string id)
        {
            Pen originalPen = null;
            bool isInspectionAlignment = id == XorTextTransform.XorChars("", 57721);

            if(isInspectionAlignment)
            {
                if(!((IGCMap)(MainMapClass.theMaps.GetPlanMap())).EnableDrawInspectionAlignment)
                    return false;
            }
            
            // dDeviceUnitInView is the view distance between device pixels (0,0) and (0,1), that
            // is, the size of one pixel. It is passed to the arc conversion.
            NLLocation originalClientPixel;
            this._transformer.DeviceToView( new Point( 0, 0 ), out originalClientPixel );
            NLLocation unitClientPixel;
            this._transformer.DeviceToView( new Point( 0, 1 ), out unitClientPixel );
            double dDeviceUnitInView = originalClientPixel.Inverse( unitClientPixel );

            if(id == XorTextTransform.XorChars("", 63443))
            {
                originalPen = _pen;
                _pen = new Pen(MainMapClass.theMaps.DesignBackgroundColor, 2.0f);
            }
            if(((IGCMap)(MainMapClass.theMaps.GetPlanMap())).EnableDrawCheckObjects)
            {
                if(originalPen == null)
                    originalPen = _pen;
                else
                    _pen.Dispose();
                _pen = new Pen(Color.Brown, 4.0f);
            }
            if(id == XorTextTransform.XorChars("", 57721))
            {
                if(((IGCMap)(MainMapClass.theMaps.GetPlanMap())).EnableDrawInspectionAlignment)
                {
                    if(originalPen == null)
                        originalPen = _pen;
                    else
                        _pen.Dispose();
                    _pen = new Pen(MainMapClass.theMaps.InspectionLineColor, 4.0f);
                }
            }

            try
            {
                foreach(SCS900PLineSegment segment in alignmentShape.GetSegments())
                {
                    if(IsDrawingCancelled())
                        return true;

                    DrawAlignmentSegment(g, segment, dDeviceUnitInView);
                }
            }
            finally
            {
                if(originalPen != null)
                {
                    _pen.Dispose();
                    _pen = originalPen;
                }
            }
            return false;
        }

        /// <summary>
        /// A line is clipped to the device area and drawn only if part of it is visible. An arc is
        /// clipped to the transformer's clip rectangle, and each visible piece is turned into
        /// points at a spacing based on the pixel size, then drawn as a polyline. An arc with zero
        /// radius is skipped.
        /// </summary>
        protected void DrawAlignmentSegment(
            Graphics g,
            SCS900PLineSegment segment,
            double dDeviceUnitInView )
        {
            if(segment.Type == SegmentType.LINE)
            {
                Point p1, p2;
                var isLineWithinClipRect = this._transformer.WorldToDeviceLineX( segment.V1, segment.V2, out p1, out p2, true );
                if(!isLineWithinClipRect)
                    return;
                {
                    g.DrawLine( _pen, p1.X, p1.Y, p2.X, p2.Y );
                }
                return;
            }
            if(segment.Type == SegmentType.ARC)
            {
                var arc = segment as NLArcSegment;
                var extent = _transformer.GetClipRect();
                var radius = arc.RadiusPoint.Inverse(arc.V1, out var dvStart);
                arc.RadiusPoint.Inverse(arc.V2, out var dvEnd);
                if(NLMath.IsZeroDistance(radius))
                    return;
                var arcClipper = new ArcClipper();
                arcClipper.ClipArcToBox( extent, arc.RadiusPoint, radius, dvStart, dvEnd,
                   arc.Left ? ArcDirection.ARC_CC : ArcDirection.ARC_CLK );
                foreach(var cp in arcClipper.GetSolutions())
                {
                    var centreLocation = new VCOORD();
                    centreLocation.y = arc.RadiusPoint.y;
                    centreLocation.x = arc.RadiusPoint.x;
                    
                    centreLocation.z = 0;
                    List<VCOORD> polyPoints = new List<VCOORD>();
                    NLMath.ConvertArcToPLine(centreLocation, radius, cp.StartAngle, cp.EndAngle,
                    arc.Left ? ArcDirection.ARC_CC : ArcDirection.ARC_CLK, dDeviceUnitInView, polyPoints);
                    // A piece that converts to fewer than two points cannot be drawn by DrawLines.
                    if(polyPoints.Count() < 2) continue;
                    Point[] paintPoints = new Point[polyPoints.Count()];
                    int i = 0;
                    foreach(var coord in polyPoints)
                    {
                        this._transformer.WorldToDevice( new NLLocation( coord.x, coord.y, coord.z ), out var p );
                        paintPoints[i++] = p;
                    }
                    g.DrawLines(_pen, paintPoints);
                }
            }
        }



        /// <summary>
        /// Places arrows along the alignment at steps of the view length of 16 pixels. Each arrow
        /// points from the location one step back to its own location, adjusted for grid direction,
        /// map rotation and reversed alignments. Alignments whose first segment is an
        /// InspectionLineSegment get no arrows.
        /// </summary>
        protected bool DrawAlignmentArrows(Graphics g, SCS900Polyline alignmentShape, Dictionary<double, NLLocation> mapStationToLocation, Color color)
        {
            double dInterval;
            double dStation;
            double dStationEnd;
            NLLocation tempLoc;
            NLLocation arrowViewLoc;
            NLLocation previousViewLoc;
            Point tempPoint;
            int iSegmentIndex;
            double dCurrentSegmentStartStation;
            double dCurrentSegmentEndStation;
            NLLocation originalClientPixel;

            this._transformer.DeviceToView( new Point( 0, 0 ), out originalClientPixel );
            this._transformer.DeviceToView( new Point( 16, 0 ), out tempLoc );
            dInterval = originalClientPixel.Inverse( tempLoc );
            dStation = alignmentShape.StationOrigin;
            dStationEnd = alignmentShape.GetStationEnd();
            iSegmentIndex = -1;
            dCurrentSegmentStartStation = NLConstants.MissingValue;
            dCurrentSegmentEndStation = NLConstants.MissingValue;
            if(alignmentShape.FirstSegment is InspectionLineSegment)
                return false;

            while(CalculateNextIntervalStationInView(alignmentShape, dInterval, ref dStation, ref dCurrentSegmentStartStation, ref dCurrentSegmentEndStation, ref iSegmentIndex, dStationEnd))
            {
                if(IsDrawingCancelled())
                    return true;
                // CalculateNextIntervalStationInView sets the station to the end when no visible
                // segment is left, and this break ends the loop.
                if(dStation >= dStationEnd)
                    break;

                GetArrowLocationFromStation(dStation, alignmentShape, mapStationToLocation, out tempLoc);
                if(!this._transformer.WorldToView(tempLoc, out arrowViewLoc))
                    continue;
                GetArrowLocationFromStation(dStation - dInterval, alignmentShape, mapStationToLocation, out tempLoc);
                if(!this._transformer.WorldToView(tempLoc, out previousViewLoc))
                    continue;
                if(!arrowViewLoc.IsValid())
                    continue;
                if(!previousViewLoc.IsValid())
                    continue;
                NLExtents points = new NLExtents();
                points.AddPoint(arrowViewLoc);
                if(!_transformer.IsInView(points))
                    continue;
                using(Pen arrowPen = new Pen(color, 3))
                {
                    double dArrowAngle;
                    previousViewLoc.Inverse(arrowViewLoc, out dArrowAngle);
                    dArrowAngle = Brimeto.SCS900.Framework.Converter.Formatters.Instance.AdjustForGridDirection(dArrowAngle);
                    if(!_transformer.ViewToDevice(arrowViewLoc, out tempPoint))
                        continue;
                    if(_transformer.IsRotating())
                        dArrowAngle = dArrowAngle + _transformer.GetRotationAngle() - Math.PI;
                    if(alignmentShape.IsReversed)
                        dArrowAngle += Math.PI;

                    // The angle is negated before it is passed to DrawArrow.
                    DrawArrow(g, arrowPen, tempPoint, -dArrowAngle);
                }
            }
            return false;
        }
        /// <summary>
        /// Draws nothing when the property or the global hide flag turns cross sections off.
        /// Cancellation is checked before each line.
        /// </summary>
        protected bool DrawCrossSectionLines( Graphics g, List<SCS900Polyline> lines )
        {
            bool bCrossSectionsCanBeDrawn = ShowCrossSectionLines
                && ! Framework.Data.GlobalData.bHideRefLineCrossSections;
            if ( bCrossSectionsCanBeDrawn )
            {
                foreach ( var scspolyline in lines )
                {
                    if ( IsDrawingCancelled() )
                        return true;
                    DrawCrossSectionLine( g, scspolyline );
                }
            }
            return false;
        }
        protected bool DrawAlignmentTangentPoints(Graphics g, Dictionary<Framework.Data.StationPoint,Brimeto.SCS900.Framework.Data.AlignmentPointType> tangentPoints)
        {
            if(this._transformer.GetViewExtent().Width > m_dFarViewExtentWidth || this._transformer.GetViewExtent().Height > m_dFarViewExtentHeight)
            {
                return false;
            }
            Pen pen;
            Brush background = new SolidBrush(MainMapClass.theMaps.BackgroundColor);
            Brush tangentBrush;
            NLExtents mapRect;
            int index;
            bool[] existedAlignment;
            Point tempPoint;
            tangentBrush = new SolidBrush(Color.Black);
            pen = new Pen(MainMapClass.theMaps.DesignLineColor);
            mapRect = this._transformer.GetClipRect();
            // existedAlignment matches the dictionary's enumeration order. Both loops enumerate
            // the same unchanged dictionary, so each index refers to the same entry in both.
            existedAlignment = new bool[tangentPoints.Count];
            index = 0;
            foreach(KeyValuePair<Framework.Data.StationPoint,AlignmentPointType> point in tangentPoints)
            {
                if(point.Value == AlignmentPointType.CURVEPOINT)
                {
                    foreach(KeyValuePair<Framework.Data.StationPoint,AlignmentPointType> vertical in tangentPoints)
                    {
                        if(vertical.Value == AlignmentPointType.TANGENTPOINT)
                        {
                            // Stations are compared after rounding to 5 decimals. A curve point at
                            // the same station as a tangent point is marked and is not drawn
                            // later.
                            if(Math.Round(point.Key.Station, 5) == Math.Round(vertical.Key.Station, 5))
                            {
                                existedAlignment[index] = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    existedAlignment[index] = false;
                }
                index++;
            }
            index = 0;
            foreach(KeyValuePair<Framework.Data.StationPoint,AlignmentPointType> point in tangentPoints)
            {
                // Points outside the clip rectangle still advance index to keep it aligned with
                // existedAlignment.
                if(!mapRect.IsPointWithinExtents(point.Key.Point))
                {
                    index++;
                    continue;
                }
                this._transformer.WorldToDevice(point.Key.Point,out tempPoint);
                if(point.Value == AlignmentPointType.TANGENTPOINT)
                {
                    // Tangent points are hollow rings filled with the map background color. Curve
                    // points without a matching tangent point are filled black.
                    g.FillEllipse(background, tempPoint.X - 2, tempPoint.Y - 2, 4, 4);
                    g.DrawEllipse(pen, tempPoint.X - 3, tempPoint.Y - 3, 6, 6);
                }
                else if(point.Value == AlignmentPointType.CURVEPOINT)
                {
                    if(!existedAlignment[index])
                    {
                        g.FillEllipse(tangentBrush, tempPoint.X - 3, tempPoint.Y - 3, 6, 6);
                        g.DrawEllipse(pen, tempPoint.X - 3, tempPoint.Y - 3, 6, 6);
                    }
                }
                index++;
            }
            pen.Dispose();
            background.Dispose();
            tangentBrush.Dispose();
            return false;
        }
        /// <summary>
        /// Marks each node inside the clip rectangle with a circle whose diameter is the device
        /// length of 0.33 world units along x. For example, if that length is 8 pixels, the result
        /// is an 8 by 8 circle centred on the node. The segments are then drawn as polylines.
        /// </summary>
        protected void DrawCrossSectionLine( Graphics g, SCS900Polyline line )
        {
            var extent = _transformer.GetClipRect();
            foreach ( var loc in line.GetNodes() )
            {
                var cordLoc = loc;
                if ( cordLoc == null )
                    continue;
                if ( !extent. IsPointWithinExtents( cordLoc ) )
                    continue;
                if ( !_transformer.WorldToDevice(  cordLoc, out var tempPoint ) )
                    continue;
                _transformer.WorldToDevice( new NLLocation( cordLoc.x + 0.33, cordLoc.y ), out var radiusPoint );
                var radius = ( int )Math.Sqrt( ( double )( radiusPoint.X - tempPoint.X ) * ( radiusPoint.X - tempPoint.X ) + ( radiusPoint.Y - tempPoint.Y ) * ( radiusPoint.Y - tempPoint.Y ) );
                g.DrawEllipse( _penCrossSectionCircle, new Rectangle( tempPoint.X - radius / 2, tempPoint.Y - radius / 2, radius, radius ) );
            }

            // The segments are skipped entirely when the line's extents do not overlap the clip
            // rectangle.
            var rect = line.GetExtents();
            rect.Intersect( extent );
            if ( rect.IsEmpty() )
                return;

            var pointArray = new List<Point>();
            foreach ( var segment in line.GetSegments() )
            {
                if ( segment == null )
                    continue;
                if ( !_transformer.WorldToDeviceLineX( segment.V1, segment.V2, out var point1, out var point2, true ) )
                    continue;
                if( ! pointArray.Any() )
                {
                    pointArray.Add( point1 );
                    pointArray.Add( point2 );
                    continue;
                }
                // A clipped segment that does not start where the previous one ended begins a new
                // polyline. The points gathered so far are drawn first, so gaps left by clipping
                // are not bridged.
                if( point1 != pointArray.Last() )
                {
                    g.DrawLines( _penCrossSectionLine, pointArray.ToArray() );
                    pointArray.Clear();
                    pointArray.Add( point1 );
                }
                pointArray.Add( point2 );
            }
            if(pointArray.Count() == 0)
                return;
            g.DrawLines( _penCrossSectionLine, pointArray.ToArray() );
            pointArray.Clear();
        }

        /// <summary>
        /// Draws an open chevron whose tip is at point. Its arms start at offsets (-size,-size) and
        /// (-size,+size) and are rotated about the tip. The size is 5 pixels, or 7 when check
        /// objects are enabled.
        /// </summary>
        protected void DrawArrow(Graphics g, Pen pen, Point point, double dLineAngle)
        {
            Point[] coords = new Point[3];
            NLLocation location = new NLLocation(point.X, point.Y);
            int iArrowSize = 5;
            if(((IGCMap) MainMapClass.theMaps.GetPlanMap()).EnableDrawCheckObjects)
            {
                iArrowSize = 7;
            }
            NLLocation ptLoc_A = new NLLocation(point.X - iArrowSize, point.Y - iArrowSize);
            NLLocation ptLoc_B = new NLLocation(point.X - iArrowSize, point.Y + iArrowSize);
            NLMath.RotatePointAroundPoint(location, ref ptLoc_A, dLineAngle);
            NLMath.RotatePointAroundPoint(location, ref ptLoc_B, dLineAngle);
            coords[0].X = (int)ptLoc_A.x; coords[0].Y = (int)ptLoc_A.y;
            coords[1].X = (int)location.x; coords[1].Y = (int)location.y;
            coords[2].X = (int)ptLoc_B.x; coords[2].Y = (int)ptLoc_B.y;
            g.DrawLines(pen, coords);
        }
        /// <summary>
        /// Looks up the station in mapStationToLocation, keyed by the exact double value. On a miss
        /// it interpolates the location from the alignment and stores it in the cache. It returns
        /// true on both paths.
        /// </summary>
        protected bool GetArrowLocationFromStation(double dStation, SCS900Polyline alignmentShape, Dictionary<double, NLLocation> mapStationToLocation, out NLLocation tempLoc)
        {
            if(mapStationToLocation.TryGetValue(dStation, out tempLoc)) 
                return true;
            double dOffset = 0;
            double dDirection = 0;
            alignmentShape.Interpolate( dStation, ref tempLoc, ref dOffset, ref dDirection );
            mapStationToLocation[dStation] = tempLoc;
            return true;
        }

        /// <summary>
        /// Returns false only when the alignment has no horizontal segments or the segment index
        /// has run past them. It moves the station forward by one interval. If there is no current
        /// segment, or the station has passed that segment's end, it searches onward for the next
        /// segment that ends after the station and is in view. The station then steps forward in
        /// whole intervals up to that segment's start, and is capped at the end station.
        /// </summary>
        protected bool CalculateNextIntervalStationInView( SCS900Polyline alignmentShape, 
            double dInterval,
            ref double dCurrentArrowDrawStation,
            ref double dCurrentSegmentStartStation,
            ref double dCurrentSegmentEndStation,
            ref int iCurrentSegment,
            double dArrowDrawEndStation )
        {
            if(alignmentShape.GetHSegmentCount() == 0)
                return false;
            if(iCurrentSegment >= alignmentShape.GetHSegmentCount())
                return false;

            dCurrentArrowDrawStation = dCurrentArrowDrawStation + dInterval;
            // On the first call the index is -1 and the end station is MissingValue, so the search
            // starts at segment 0.
            if(dCurrentSegmentEndStation == NLConstants.MissingValue || dCurrentArrowDrawStation >= dCurrentSegmentEndStation)
            {
                dCurrentSegmentStartStation = NLConstants.MissingValue;
                dCurrentSegmentEndStation = NLConstants.MissingValue;
                iCurrentSegment++;

                while(iCurrentSegment < alignmentShape.GetHSegmentCount())
                {
                    SCS900PLineSegment segment = alignmentShape.GetHSegment(iCurrentSegment);
                    double dSegmentStart = segment.m_dStartStation;
                    double dSegmentEnd = segment.m_dEndStation;
                    if(dCurrentArrowDrawStation < dSegmentEnd)
                    {
                        if(segment.m_type == SegmentType.LINE)
                        {
                            NLLineSegment line = ( NLLineSegment )segment;
                            // Only the visible part of a line counts. Its endpoints become
                            // stations, which are sorted so s1 is not above s2, and each is reset
                            // to the segment's own start or end if it falls outside that range.
                            if( _transformer.ClipWorldLine( line.V1, line.V2, out var clippedLine1, out var clippedLine2 ) )
                            {
                                if( ! line.StationOffsetOfPoint( clippedLine1, out var s1, out _, out _ ) )
                                    s1 = dSegmentStart;
                                if( ! line.StationOffsetOfPoint( clippedLine2, out var s2, out _, out _ ) )
                                    s2 = dSegmentEnd;

                                if(s1 > s2)
                                {
                                    var stemp = s1;
                                    s1 = s2;
                                    s2 = stemp;
                                }
                                if(s1 < dSegmentStart || s1 > dSegmentEnd)
                                {
                                    s1 = dSegmentStart;
                                }

                                if(s2 < dSegmentStart || s2 > dSegmentEnd)
                                {
                                    s2 = dSegmentEnd;
                                }
                                dCurrentSegmentStartStation = s1;
                                dCurrentSegmentEndStation = s2;
                                break;
                            }
                        }
                        else if( segment.m_type == SegmentType.ARC )
                        {
                            var arc = ( NLArcSegment )segment;

                            var arcRadius = arc.Radius;
                            var arcCentre = arc.RadiusPoint;
                            // The arc is tested with the square around its full circle, so the
                            // whole arc's station range is used when any part of that square is in
                            // view.
                            var arExtents = new NLExtents( arcCentre.y + arcRadius,
                                arcCentre.y - arcRadius,
                                arcCentre.x - arcRadius,
                                arcCentre.x + arcRadius );
                            // just if the arc is within view
                            if( _transformer.IsInView( arExtents ) )
                            {
                                dCurrentSegmentStartStation = dSegmentStart;
                                dCurrentSegmentEndStation = dSegmentEnd;
                                break;
                            }
                        }
                        else
                        {
                            dCurrentSegmentStartStation = dSegmentStart;
                            dCurrentSegmentEndStation = dSegmentEnd;
                            break;
                        }
                    }
                    iCurrentSegment++;
                }

                // No visible segment was found, so the station is set to the end to make the
                // caller stop.
                if(dCurrentSegmentStartStation == NLConstants.MissingValue)
                {
                    dCurrentArrowDrawStation = dArrowDrawEndStation;
                }
                else
                {
                    // For example, with interval 2, station 2 and a visible range starting at 10,
                    // the loop steps 4, 6, 8 and stops at 10.
                    while(dCurrentArrowDrawStation < dCurrentSegmentStartStation && dCurrentArrowDrawStation < dArrowDrawEndStation)
                        dCurrentArrowDrawStation += dInterval;
                }
            }
            if(dCurrentArrowDrawStation > dArrowDrawEndStation)
            {
                dCurrentArrowDrawStation = dArrowDrawEndStation;
            }
            return true;
        }
    }
}
