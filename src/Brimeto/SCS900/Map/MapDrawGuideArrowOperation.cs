/*
 * Draws a guide arrow on an alignment-based map, taking all its input from the map passed to the
 * constructor. Draw goes ahead only when the Enable flag is set, the map's guide arrow location is
 * valid and the ShowGuideArrow option is on. Then it picks a shape from the map's heading fields.
 * With no target heading, it draws a straight arrow rotated to the map's guide azimuth. With both
 * current and target headings, it draws a left or right turn arrow labelled with the turn angle.
 * Both shapes are fixed polygons, scaled to the map area inside its edges and placed near its
 * upper right, plus the transformer's buffer offsets.
 */
using System;
using System.Linq;
using System.Drawing;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;

namespace Brimeto.SCS900.Map
{
    public class MapDrawGuideArrowOperation : IGCMapGuideArrowDrawOperation
    {
        #region Properties

        /// <summary>
        /// Sentinel for a heading with no value; Draw tests the map's heading fields against it
        /// with exact equality.
        /// </summary>
        private const double MissingValue = -9.99e+27;

        /// <summary>
        /// Source of every value used here: guide location, headings, edges, map rectangle and
        /// transformer; Draw dereferences it without a null check.
        /// </summary>
        protected GCAlignmentBasedMap m_alignmentMap;

        #endregion

        #region Implement IGCMapGraphicDrawOperations

        private bool m_Enable;
        public bool Enable
        {
            get { return m_Enable; }
            set { m_Enable = value; }
        }

        public MapDrawGuideArrowOperation(GCAlignmentBasedMap alignmentMap)
        {
            Enable = true;
            this.m_alignmentMap = alignmentMap;
        }

        public void Dispose()
        {
        }

        public void Draw(IGCMapGraphicDrawer drawer)
        {
            if (!Enable)
                return;

            // These early returns run before any heading is read, so nothing is drawn unless all
            // three conditions hold.
            if (!m_alignmentMap.m_GuideArrowLoc.IsValid())
                return;
            if (!MapOptionArgs.ShowGuideArrow.BoolValue)
                return;
            // draw
            if (m_alignmentMap.m_dTsTargetHA == MissingValue)
            {
                // Without a target heading the straight arrow also needs a valid current location;
                // otherwise nothing is drawn.
                if (m_alignmentMap.m_CurrentLocation.IsValid())
                {
                    DrawGuideArrowGreen(drawer);
                }
            }
            else
            {
                // Draw the turn arrow when both headings are known
                if (m_alignmentMap.m_dTsCurrentHA != MissingValue)
                    DrawTurnArrow(drawer, m_alignmentMap.m_dTsCurrentHA, m_alignmentMap.m_dTsTargetHA);
            }
        }

        /// <summary>
        /// Return the available map rectangle.
        /// </summary>
        /// <returns></returns>
        private Rectangle buildMapRect()
        {
            // Offsets the map rectangle by the left and top edges and shrinks it by both edge
            // pairs; e.g. width 800 with LeftEdge 10 and RightEdge 30 gives width 760 starting 10
            // further right.
            Rectangle recMap = m_alignmentMap.GetMapRectangle();

            recMap.Offset(m_alignmentMap.LeftEdge, m_alignmentMap.TopEdge);
            recMap.Width -= m_alignmentMap.LeftEdge + m_alignmentMap.RightEdge;
            recMap.Height -= m_alignmentMap.TopEdge + m_alignmentMap.BottomEdge;

            return recMap;
        }

        /// <summary>
        /// Picks the smaller way round between two radian headings. For current 0.5 and target 6.0
        /// the difference is 5.5, which is at least π, so retAngle = 2π − 5.5 ≈ 0.78 and isLeft is
        /// true. Equal angles give 0 with isLeft true, and a difference of exactly π takes the 2π −
        /// difference branch.
        /// </summary>
        private void getShorterTurn(double currentAngle, double targetAngle, out double retAngle, out bool isLeft)
        {
            isLeft = false;
            if (targetAngle > currentAngle)
            {
                double difference = targetAngle - currentAngle;
                if (difference < Math.PI)
                {
                    retAngle = difference;
                    return;
                }
                else
                {
                    retAngle = Math.PI * 2.0 - difference;
                    isLeft = true;
                    return;
                }
            }
            else
            {
                double difference = currentAngle - targetAngle;
                if (difference < Math.PI)
                {
                    retAngle = difference;
                    isLeft = true;
                    return;
                }
                else
                {
                    retAngle = Math.PI * 2.0 - difference;
                    return;
                }
            }
        }

        // Draw the green guide arrow
        void DrawGuideArrowGreen(IGCMapGraphicDrawer drawer)
        {
            // Arrow outline around the origin with its tip at negative Y, so it points up on
            // screen before rotation.
            Point[] polygon = new Point[]{
                new Point(0, -32),
                new Point(15, -10),
                new Point(6, -10),
                new Point(6, 32),
                new Point(-6, 32),
                new Point(-6, -10),
                new Point(-15, -10),
                new Point(0, -32)
            };

            double angle = m_alignmentMap.ComputeGuideArrowAzimuth();
            if (NLConstants.IsMissingValue(angle))
                return;

            Rectangle rcMap = buildMapRect();
            double scaleY;

            double ptX;
            double ptY;
            double scaleX;
            // For a map 1280 wide and 960 high, both scales are 4 and ptX = Left + 1066 + 30 plus
            // the buffer X; 1280 * 5 / 6 truncates because it is integer arithmetic.
            if (rcMap.Width > 640)
            {
                scaleX = rcMap.Width / 640.0 * 2.0;
                scaleY = rcMap.Height / 480.0 * 2.0;
                ptX = rcMap.Left + rcMap.Width * 5 / 6 + 30 + m_alignmentMap.GetTransformer().GetBufferDeviceX();
                ptY = rcMap.Top + 15 + rcMap.Height / 6 + m_alignmentMap.GetTransformer().GetBufferDeviceY();
            }
            else
            {
                // Narrow maps (under 480) get scale 1.5, otherwise 2. Tall maps (over 550) place
                // the anchor an eighth of the height down rather than a quarter.
                double scale = rcMap.Width < 480 ? 1.5 : 2.0;
                scaleX = scale;
                scaleY = scale;
                int divisor = rcMap.Height > 550 ? 8 : 4;
                ptX = rcMap.Left + rcMap.Width - 70 + m_alignmentMap.GetTransformer().GetBufferDeviceX();
                ptY = rcMap.Top + rcMap.Height / divisor + 8 + m_alignmentMap.GetTransformer().GetBufferDeviceY();
            }

            NLLocation centerXY = new NLLocation(ptX, ptY);

            Pen pen = new Pen(Color.Black, 3);

            for (int i = 0; i < polygon.Count(); i++)
            {
                // Each point is scaled, moved to the anchor, then rotated about that same anchor,
                // truncating to int after each step.
                polygon[i].X = (int)(polygon[i].X * scaleX) + (int)ptX;
                polygon[i].Y = (int)(polygon[i].Y * scaleY) + (int)ptY;
                NLLocation temp = new NLLocation((double)polygon[i].X, (double)polygon[i].Y);
                temp = temp.RotateAround(centerXY, angle);
                polygon[i].X = (int)temp.x;
                polygon[i].Y = (int)temp.y;
            }

            drawer.GetDrawingSurface().DrawPolygon(pen, polygon);
            pen.Dispose();
        }

        // Draw the turn arrow
        void DrawTurnArrow(IGCMapGraphicDrawer drawer, double currHA, double targetHA)
        {
            // Create a point array of the arrow.
            Point[] polygon = new Point[]{
                new Point(-16, 0),
                new Point(-5, 7),
                new Point(-5, 3),
                new Point(16, 3),
                new Point(16, -3),
                new Point(-5, -3),
                new Point(-5, -7),
                new Point(-16, 0)
            };

            bool isLeft;
            double angle;
            // The base shape points left (tip at negative X), so X is negated for a right turn.
            getShorterTurn(currHA, targetHA, out angle, out isLeft);
            if (!isLeft)
            {
                for (int i = 0; i < polygon.Length; i++)
                    polygon[i].X = -polygon[i].X;
            }

            Pen pen = new Pen(Color.Black, 4);
            Rectangle rcMap = buildMapRect();
            // For a map 900 by 600, scaleY = 600 / 64 / 3 = 3.125 and scaleX = 900 / 30 / 6 = 5.
            double scaleY = rcMap.Height / 64.0 / 3.0;
            double scaleX = rcMap.Width / 30.0 / 6.0;

            // Same anchor as the wide layout of the straight arrow but without its extra 30 pixels
            // to the right.
            double ptX = rcMap.Left + rcMap.Width * 5 / 6 + m_alignmentMap.GetTransformer().GetBufferDeviceX();
            double ptY = rcMap.Top + 15 + rcMap.Height / 6 + m_alignmentMap.GetTransformer().GetBufferDeviceY();

            for (int i = 0; i < polygon.Count(); i++)
            {
                polygon[i].X = (int)(polygon[i].X * scaleX) + (int)ptX;
                polygon[i].Y = (int)(polygon[i].Y * scaleY) + (int)ptY;
            }

            drawer.GetDrawingSurface().DrawPolygon(pen, polygon);
            pen.Dispose();

            // The angle from getShorterTurn is formatted with the FullDegree180 degree formatter.
            NLSmartString angleText = Brimeto.SCS900.Framework.Converter.Formatters.Instance.GetDoubleFormatter(Brimeto.SCS900.Framework.Converter.DoubleFormatTypes.FullDegree180).ToString(Math.Abs(angle), false, true);

            using (Brush brush = new SolidBrush(Color.Black))
            {
                using (StringFormat strFmt = new StringFormat())
                {
                    Font font = MainMapClass.theGUISettings.GetTurnArrowFont();

                    // Far line alignment with centred text puts the label's bottom centre at the
                    // point given, just above the arrow.
                    strFmt.LineAlignment = StringAlignment.Far;
                    strFmt.Alignment = StringAlignment.Center;
                    drawer.GetDrawingSurface().DrawString(angleText.ToString(), font, brush, (float)(ptX + 1d * scaleX), (float)(ptY - 5d * scaleY), strFmt);
                }
            }
        }

        public IGCMapInputHandler InputHandler
        {
            // The operation takes no map input.
            get { return null; }
        }

        #endregion
    }
}
