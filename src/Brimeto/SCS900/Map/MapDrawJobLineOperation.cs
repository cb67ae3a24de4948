/*
 * Draws one job polyline onto a map drawer: Draw picks a pen from the active flag and hands off to
 * the static DrawJobLine, which walks the segments and renders straight and arc pieces through the
 * drawer's transformer. Runs of connected straight segments are collected into one point list and
 * drawn together. Segments flagged as curves use a dashed pen that is created once per call and
 * disposed at the end. Segments touching a point that the shape database reports as changing are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Driver.Instrument;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Driver.GPS;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Resources;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// MapDrawJobLineOperation
    /// </summary>
    public class MapDrawJobLineOperation : IGCMapGraphicDrawOperations
    {
        /// <summary>
        /// The polyline to draw; Draw passes it to DrawJobLine, which returns without drawing when
        /// it is null.
        /// </summary>
        protected IGCPolyline _line;
        /// <summary>
        /// When true the line is drawn in red with a 3-pixel pen instead of its own colour.
        /// </summary>
        private readonly bool m_bActive = false;

        public MapDrawJobLineOperation(IGCPolyline line, bool active)
        {
            _line = line;
            m_bActive = active;
        }

        #region IGCMapGraphicDrawOperations Members

        /// <summary>
        /// Draws to a specific Graphic Drawer
        /// </summary>
        /// <param name="drawer">IGCMapGraphicDrawer. Should not be null</param>
        public void Draw(IGCMapGraphicDrawer drawer)
        {
            int iSegmentCalculated = 0;

            Color c = Color.Black;
            // An active line is always red; otherwise the polyline's own colour is used with a
            // default-width pen.
            c = m_bActive ? Color.Red : _line.GetColor();

            Pen p =  (m_bActive) ? new Pen(Color.Red, 3) : new Pen(c);

            int iSegmentDrawn = 0;
            // Segment colours are not used here, so uncurved straight segments are batched with
            // this pen; the two counters are local and discarded.
            DrawJobLine(_line, drawer.GetDrawingSurface(), drawer.GetTransformer(), p, false, ref iSegmentDrawn, ref iSegmentCalculated);

            // The pen is created per call, so it is disposed once drawing ends.
            p.Dispose();
        }

        /// <summary>
        /// Adds to iSegmentDrawn for each dashed line, each per-segment-colour line and each
        /// batched run flushed mid-loop, and to iSegmentCalculated for each straight segment
        /// whether or not it is drawn.
        /// </summary>
        public static void DrawJobLine(IGCPolyline gcLine, Graphics g, IGCMapTransformer transformer, Pen pen, bool bUseSegmentColor, ref int iSegmentDrawn, ref int iSegmentCalculated)
        {
            if (null==gcLine)
            {
                return;
            }

            NLLocation pTemp;
            NLLocation nlInc;

            // Converting device points (0,0) and (0,1) gives the view-space length of one pixel
            // step, which becomes the arc tessellation increment dInc.
            transformer.DeviceToView(new Point(0, 0), out pTemp);
            transformer.DeviceToView(new Point(0, 1), out nlInc);

            double dInc = pTemp.Inverse(nlInc);

            Point p1 = new Point();
            Point p2 = new Point();

            Pen pTempPen = null;
            // Holds the current run of connected straight segments in device coordinates, drawn as
            // a single polyline.
            List<Point> pts = new List<Point>();

            for (int i = 0; i < gcLine.SegmentCount; i++)
            {
                // A segment with either endpoint changing is skipped entirely, neither drawn nor
                // counted.
                if (!MainMapClass.theShapeObjectDB.IsChangingPoint(gcLine.GetSegment(i).Point1)
                    && !MainMapClass.theShapeObjectDB.IsChangingPoint(gcLine.GetSegment(i).Point2))
                {
                    IGCSegment seg = gcLine.GetSegment(i);

                    object curve2 = seg.Point2[Framework.Data.PointAttributes.Curve];
                    object curve1 = seg.Point1[Framework.Data.PointAttributes.Curve];

                    Boolean bCustomPen = false;

                    // The Curve attribute is cast to bool when present, so a non-bool value
                    // throws; either endpoint being a curve point makes the segment dashed.
                    if ((curve1 != null && (bool)curve1) || (curve2 != null && (bool)curve2))
                    {
                        bCustomPen = true;

                        if (null == pTempPen)
                        {
                            // A zero-width pen is copied without a width so the Pen default
                            // applies.
                            pTempPen = pen.Width != 0 ? new Pen(pen.Color, pen.Width) : new Pen(pen.Color);
                            pTempPen.DashStyle = DashStyle.Dash;
                        }
                    }


                    if (seg.Type == SegmentType.Linear)
                    {
                        // Only when the transformer returns true are p1 and p2 used for drawing;
                        // the segment is counted as calculated either way.
                        if (transformer.WorldToDeviceLineX(gcLine.GetSegment(i).Point1.Location, gcLine.GetSegment(i).Point2.Location, out p1, out p2, true))
                        {
                            if (bCustomPen)
                            {
                                iSegmentDrawn++;
                                g.DrawLine(pTempPen, p1.X, p1.Y, p2.X, p2.Y);
                            }
                            else if (bUseSegmentColor)
                            {
                                iSegmentDrawn++;
                                // With per-segment colours each segment is its own line at the
                                // caller's pen width, so no batching happens.
                                Pen segmentPen = (seg.SegmentColor == pen.Color) ? new Pen(pen.Color, pen.Width) : new Pen(seg.SegmentColor, pen.Width);

                                g.DrawLine(segmentPen, p1.X, p1.Y, p2.X, p2.Y);

                                if (null != segmentPen)
                                {
                                    segmentPen.Dispose();
                                }
                            }
                            else
                            {
                                if (pts.Count > 0)
                                {
                                    // A run breaks when the new segment does not start where the
                                    // last one ended. For A→B, B→C, D→E: the list grows to A,B,C,
                                    // then D ≠ C flushes A–B–C and starts D,E, which the final
                                    // flush draws.
                                    if (pts.Last() != p1)
                                    {
                                        iSegmentDrawn++;
                                        g.DrawLines(pen, pts.ToArray());
                                        pts.Clear();
                                        pts.Add(p1);
                                        pts.Add(p2);
                                    }
                                    else
                                    {
                                        pts.Add(p2);
                                    }
                                }
                                else
                                {
                                    pts.Add(p1);
                                    pts.Add(p2);
                                }
                            }
                            iSegmentCalculated++;
                        }
                        else
                        {
                            iSegmentCalculated++;
                        }
                    }
                    else if (seg.Type == SegmentType.Arc)
                    {

                        IGCArcSegment arcSeg = seg as IGCArcSegment;
                        double r, a1, a2;
                        // Radius and start and end angles come from the arc centre to each
                        // endpoint; the second call's radius is the one kept.
                        r = arcSeg.RadiusPoint.Inverse(arcSeg.Point2.Location, out a2);
                        r = arcSeg.RadiusPoint.Inverse(arcSeg.Point1.Location, out a1);

                        NLExtents extRectView = transformer.GetClipRect();

                        // A zero-radius arc is not drawn.
                        if (!NLMath.IsZeroDistance(r))
                        {
                            ArcClipper ac = new ArcClipper();
                            // Left arcs run clockwise; the arc is cut to the view's clip
                            // rectangle, which may yield several visible pieces.
                            ac.ClipArcToBox(extRectView, arcSeg.RadiusPoint, r, a1, a2, arcSeg.Left ? ArcDirection.Clockwise : ArcDirection.CounterClockwise);

                            foreach (ArcClipSolution clipSolution in ac.GetSolutions())
                            {
                                VCOORD vc = default(VCOORD);
                                List<VCOORD> arcPoints = new List<VCOORD>();

                                vc.x = arcSeg.RadiusPoint.x;
                                vc.y = arcSeg.RadiusPoint.y;
                                vc.z = 0;

                                VCOORD orig = vc;

                                // Each visible piece is turned into world points spaced by the
                                // one-pixel increment dInc, with z forced to 0.
                                NLMath.ConvertArcToPLine(orig, r, clipSolution.StartAngle, clipSolution.EndAngle, arcSeg.Left ? ArcDirection.Clockwise : ArcDirection.CounterClockwise, dInc, arcPoints);

                                // DrawLines needs at least two points, so shorter results are
                                // dropped.
                                if (arcPoints.Count() >= 2)
                                {
                                    Point[] devicePoints = new Point[arcPoints.Count()];

                                    int j = 0;
                                    foreach (VCOORD lp in arcPoints)
                                    {
                                        Point devicePoint;
                                        transformer.WorldToDevice(new NLLocation(lp.x, lp.y, lp.z), out devicePoint);
                                        devicePoints[j++] = devicePoint;
                                    }
                                    g.DrawLines(bCustomPen ? pTempPen : pen, devicePoints);
                                }
                            }
                        }
                    }
                }
            }

            // Draws the last pending run of connected straight segments.
            if (pts.Count() > 0)
            {
                g.DrawLines(pen, pts.ToArray());
            }

            if (null != pTempPen)
            {
                pTempPen.Dispose();
            }

        }

        /// <summary>
        /// Gets MapInput Handler
        /// </summary>
        public IGCMapInputHandler InputHandler
        {
            // Null means this drawing operation handles no map input.
            get { return null; }
        }

        #endregion
    }

}
