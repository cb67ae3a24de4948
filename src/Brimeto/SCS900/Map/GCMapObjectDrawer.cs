/*
 * Renders map objects onto the base drawer's graphics surface: points, polylines, arcs, lines,
 * free text, infinite lines and labelled lines. World locations become device pixels through the
 * shared transformer, and its clip rectangle is used to skip objects. Most methods follow one
 * pattern: remember CurrentPen, switch to a pen built from the object's selection flag, width,
 * colour or dash style only when one of those calls for it, draw, then put the saved pen back.
 * That way the next object starts from the caller's pen. Arrowheads and arcs are handed to the
 * inherited DrawArrow and DrawArc, and text drawing holds a lock on the font while it is in use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Adds no fields of its own; each public method draws one object and leaves CurrentPen as it
    /// found it.
    /// </summary>
    public class GCMapObjectDrawer : GCMapBasicDrawer
    {
      public GCMapObjectDrawer()
      {
      }

      public void DrawMapPoint(IMapPoint mapPoint)
      {
        // The clip rectangle is in world units; a point is skipped unless IsPointWithinExtents
        // accepts it with 1.5 passed as the tolerance.
        NLExtents rect = this._transformer.GetClipRect();
        if (!rect.IsPointWithinExtents(mapPoint.Location, 1.5)) return;
        Point deviceCoordinate;
        this._transformer.WorldToDevice(mapPoint.Location, out deviceCoordinate);
        // An icon takes precedence over a bitmap, and either one replaces the drawn circle; both
        // are centred by subtracting half their size, e.g. a 16x16 icon at (100, 50) is drawn from
        // (92, 42).
        if (mapPoint.Icon != null)
        {
          this._g.DrawIcon(mapPoint.Icon, deviceCoordinate.X - mapPoint.Icon.Width / 2, deviceCoordinate.Y - mapPoint.Icon.Height / 2);
        }
        else if (mapPoint.Bitmap != null)
        {
          this._g.DrawImage(mapPoint.Bitmap, deviceCoordinate.X - mapPoint.Bitmap.Width / 2, deviceCoordinate.Y - mapPoint.Bitmap.Height / 2);
        }
        else
        {
          Pen currentPen = this.CurrentPen;
          // When the visible area is wider or taller than 150 world units, the point is drawn as a
          // black two-pixel dash instead of a circle, unless AlwaysDrawFlag asks for the full
          // symbol.
          if (!mapPoint.AlwaysDrawFlag && (rect.Width > 150.0 || rect.Height > 150.0))
          {
            this.SelectPen(Color.Black, 0.0f);
            Point[] points = new Point[2];
            points[0].X = deviceCoordinate.X;
            points[0].Y = deviceCoordinate.Y;
            points[1].X = deviceCoordinate.X + 1;
            points[1].Y = deviceCoordinate.Y;
            this._g.DrawLines(this.CurrentPen, points);
          }
          else
          {
            // The black fill is drawn first so the coloured outline of radius PointWidth lands on
            // top of it.
            if (mapPoint.IsFilled)
            {
              SolidBrush solidBrush = new SolidBrush(Color.Black);
              this._g.FillEllipse(solidBrush, deviceCoordinate.X - mapPoint.PointWidth, deviceCoordinate.Y - mapPoint.PointWidth, mapPoint.PointWidth * 2, mapPoint.PointWidth * 2);
              solidBrush.Dispose();
            }
            this.SelectPen(mapPoint.Color, 0.0f);
            this._g.DrawEllipse(this.CurrentPen, deviceCoordinate.X - mapPoint.PointWidth, deviceCoordinate.Y - mapPoint.PointWidth, mapPoint.PointWidth * 2, mapPoint.PointWidth * 2);
          }
          // Restores the pen that either branch replaced.
          this.CurrentPen = currentPen;
        }
        // The selection ring has radius PointWidth + SelectedWidth; with PointWidth 3 and
        // SelectedWidth 2 its bounding box starts 5 pixels left of and above the centre and is 10
        // pixels square.
        if (mapPoint.SelectFlag)
        {
          Pen currentPen = this.CurrentPen;
          this.SelectPen(mapPoint.Color, 2f);
          this._g.DrawEllipse(this.CurrentPen, deviceCoordinate.X - mapPoint.PointWidth - mapPoint.SelectedWidth, deviceCoordinate.Y - mapPoint.PointWidth - mapPoint.SelectedWidth, mapPoint.PointWidth * 2 + mapPoint.SelectedWidth * 2, mapPoint.PointWidth * 2 + mapPoint.SelectedWidth * 2);
          this.CurrentPen = currentPen;
        }
        if (string.IsNullOrEmpty(mapPoint.Name)) return;
        // Labels sit to the right of and above the point, moved 10 rather than 5 pixels when
        // selected so they clear the selection ring.
        float labelOffset = (float) (!mapPoint.SelectFlag ? 5 : 10);
        // A font from the GUI settings overrides both the normal and the selected fallback fonts.
        System.Drawing.Font font = MainMapClass.theGUISettings.GetMapFont() ?? (!mapPoint.SelectFlag ? GCMapObjectDrawer.TextFont : GCMapObjectDrawer.SelectedTextFont);
        Brush brush;
        brush = (mapPoint.SelectFlag ? new SolidBrush(mapPoint.Color) : new SolidBrush(Color.Black));
        object syncObject;
        // The font object is locked for the whole DrawString call, as DrawMapText and
        // DrawMapLineText lock TextFont, so callers sharing a font take turns using it.
        System.Threading.Monitor.Enter(syncObject = font);
        try
        {
          this._g.DrawString(mapPoint.Name, font, brush, deviceCoordinate.X + labelOffset, deviceCoordinate.Y - labelOffset, GCMapObjectDrawer.TextFormat);
        }
        finally
        {
          System.Threading.Monitor.Exit(syncObject);
        }
        brush.Dispose();
      }

      public void DrawMapPolyLine(IMapPolyLine mapPolyLine)
      {
        Pen currentPen = this.CurrentPen;
        // A new pen is built only for a selected line, an explicit width, or a colour that differs
        // from the current pen and is not Color.Empty; selection forces width 3, otherwise
        // LineWidth is used as it is.
        if (mapPolyLine.SelectFlag || mapPolyLine.LineWidth > 0 || (mapPolyLine.Color != this.CurrentPen.Color && mapPolyLine.Color != Color.Empty))
        {
          float lineWidth = mapPolyLine.SelectFlag ? 3f : (float) mapPolyLine.LineWidth;
          Color penColor = this.CurrentPen.Color;
          if (mapPolyLine.Color != Color.Empty)
          {
            penColor = mapPolyLine.Color;
          }
          this.SelectPen(penColor, lineWidth);
        }
        List<Point> result = new List<Point>();
        // Line segments are chained into a single DrawLines call while each one starts where the
        // previous one ended in device space; arc segments are drawn at once through DrawArc.
        foreach (IMapSegment segment in mapPolyLine.GetSegments())
        {
          if (segment is IMapLineSegment)
          {
            IMapLineSegment line = segment as IMapLineSegment;
            // Segments with an invalid end are skipped, so the next drawn segment starts a new run
            // unless its device start happens to equal the run's last point.
            if (line.Location1.IsValid() && line.Location2.IsValid())
            {
              Point pt0;
              Point pt1;
              // A false return leaves the segment out without flushing the pending run.
              if (this._transformer.WorldToDeviceLineX(line.Location1, line.Location2, out pt0, out pt1, true))
              {
                if (result.Count > 0)
                {
                  // A gap in device space ends the current run, which is drawn before a new run
                  // starts with this segment; e.g. a run ending at (5,5) followed by a segment
                  // from (7,7) is drawn on its own.
                  if (result.Last() != pt0)
                  {
                    this._g.DrawLines(this.CurrentPen, result.ToArray());
                    result.Clear();
                    result.Add(pt0);
                    result.Add(pt1);
                  }
                  else
                  {
                    result.Add(pt1);
                  }
                }
                else
                {
                  result.Add(pt0);
                  result.Add(pt1);
                }
                // Only the polyline's final segment gets an arrowhead; it is found by comparing
                // against the last element, and GetSegments is enumerated again for every line
                // segment to do so.
                if (mapPolyLine.DrawArrowsFlag && segment == mapPolyLine.GetSegments().Last())
                {
                  int deltaX = pt1.X - pt0.X;
                  int deltaY = pt1.Y - pt0.Y;
                  // The arrow size is a tenth of the on-screen segment length clamped to 60..120
                  // pixels, so it ranges from 6 to 12: a 30-pixel segment gives 6, a 500-pixel one
                  // gives 12.
                  int deviceLength = (int) Math.Sqrt((double) deltaX * (double) deltaX + (double) deltaY * (double) deltaY);
                  if (deviceLength < 60)
                    deviceLength = 60;
                  else if (deviceLength > 120)
                    deviceLength = 120;
                  double angle = NLMath.LineAngle(line.Location1.x, line.Location1.y, line.Location2.x, line.Location2.y);
                  // Only this method corrects the world angle for a rotating view, adding the
                  // rotation angle and subtracting π.
                  if (this._transformer.IsRotating())
                    angle = angle + this._transformer.GetRotationAngle() - Math.PI;
                  this.DrawArrow((int) (deviceLength * 0.1), pt1, 2, angle);
                }
              }
            }
          }
          else
          {
            IMapArcSegment segment1 = segment as IMapArcSegment;
            if (segment1 != null)
              this.DrawArc(segment1.Location1, segment1.Location2, segment1.RadiusLocation, segment1.Left);
          }
        }
        // Flushes the last run, which is drawn after any arcs that came later in the segment list.
        if (result.Count > 0)
          this._g.DrawLines(this.CurrentPen, result.ToArray());
        this.CurrentPen = currentPen;
      }

      public void DrawMapArc(IMapArc mapArc)
      {
        System.Drawing.Pen currentPen = this.CurrentPen;
        // Same pen rule as polylines, with a dashed arc also forcing a new pen; an empty colour
        // keeps the current pen's colour.
        if (mapArc.SelectFlag || mapArc.LineWidth > 0 || (mapArc.Color != this.CurrentPen.Color && mapArc.Color != Color.Empty) || mapArc.DrawWithDash)
        {
          float width = mapArc.SelectFlag ? 3f : (float) mapArc.LineWidth;
          Color penColor = mapArc.Color;
          if (mapArc.Color == Color.Empty)
            penColor = this.CurrentPen.Color;
          if (mapArc.DrawWithDash)
            this.SelectPen(penColor, width, DashStyle.Dash);
          else
            this.SelectPen(penColor, width);
        }
        // The end points are read through IMapSegment, and RadiusLocation and Left are passed to
        // DrawArc to fix the arc's shape.
        this.DrawArc(((IMapSegment) mapArc).Location1, ((IMapSegment) mapArc).Location2, mapArc.RadiusLocation, mapArc.Left);
        this.CurrentPen = currentPen;
      }

      public void DrawMapLine(IMapLine mapLine)
      {
        Point pt0;
        Point pt1;
        // Nothing is drawn, and the pen is left untouched, when WorldToDeviceLineX returns false.
        if (!this._transformer.WorldToDeviceLineX(((IMapSegment) mapLine).Location1, ((IMapSegment) mapLine).Location2, out pt0, out pt1, true)) return;
        System.Drawing.Pen currentPen = this.CurrentPen;
        // Unlike the other line methods, a dash style that differs from the current pen's also
        // forces a new pen, and the line's DashStyle is always applied to it.
        if (mapLine.SelectFlag || mapLine.LineWidth > 0 || (mapLine.Color != this.CurrentPen.Color && mapLine.Color != Color.Empty) || mapLine.DashStyle != this.CurrentPen.DashStyle)
        {
          float lineWidth = mapLine.SelectFlag ? 3f : (float) mapLine.LineWidth;
          Color penColor = this.CurrentPen.Color;
          if (mapLine.Color != Color.Empty)
            penColor = mapLine.Color;
          this.SelectPen(penColor, lineWidth, mapLine.DashStyle);
        }
        Point[] points = new Point[2];
        points[0].X = pt0.X;
        points[0].Y = pt0.Y;
        points[1].X = pt1.X;
        points[1].Y = pt1.Y;
        this._g.DrawLines(this.CurrentPen, points);
        if (mapLine.DrawArrowsFlag)
        {
          int deltaX = pt1.X - pt0.X;
          int deltaY = pt1.Y - pt0.Y;
          int deviceLength = (int) Math.Sqrt((double) deltaX * (double) deltaX + (double) deltaY * (double) deltaY);
          if (deviceLength < 60)
            deviceLength = 60;
          else if (deviceLength > 120)
            deviceLength = 120;
          // No correction for view rotation is made here, unlike in DrawMapPolyLine.
          double angle = NLMath.LineAngle(((IMapSegment) mapLine).Location1.x, ((IMapSegment) mapLine).Location1.y, ((IMapSegment) mapLine).Location2.x, ((IMapSegment) mapLine).Location2.y);
          this.DrawArrow((int) (deviceLength * 0.1), pt1, 2, angle);
        }
        CurrentPen = currentPen;
      }

      public void DrawMapText(IMapText mapText)
      {
        // Empty text is skipped, and so is text whose anchor fails the clip test at a tolerance of
        // 10.0.
        if (string.IsNullOrEmpty(mapText.Text)) return;
        NLExtents rect = this._transformer.GetClipRect();
        if (!rect.IsPointWithinExtents(mapText.TextLocation, 10.0)) return;
        Point deviceCoordinate;
        this._transformer.WorldToDevice(mapText.TextLocation, out deviceCoordinate);
        // Offset is added in device pixels after the transform, so it does not scale with zoom.
        deviceCoordinate.Offset(mapText.Offset.X, mapText.Offset.Y);
        Brush brush = new SolidBrush(mapText.TextColor);
        StringFormat stringFormat = new StringFormat();
        // Far alignment ends the text at the anchor and Near line alignment puts its top there, so
        // left-to-right text hangs below and to the left of the point; NoClip and NoWrap keep it
        // on one unclipped line.
        stringFormat.Alignment = StringAlignment.Far;
        stringFormat.LineAlignment = StringAlignment.Near;
        stringFormat.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
        lock (GCMapObjectDrawer.TextFont)
        {
          this._g.DrawString(mapText.Text, GCMapObjectDrawer.TextFont, brush, (float) deviceCoordinate.X, (float) deviceCoordinate.Y, stringFormat);
        }
        stringFormat.Dispose();
        brush.Dispose();
      }

      public void DrawMapInfiniteLine(IMapInfiniteLine mapInfiniteLine)
      {
        System.Drawing.Pen currentPen = this.CurrentPen;
        // The line is drawn as a segment from StartLocation to a point about 1e10 world units
        // away, first placed along +x and then rotated about the start by Azimuth; the device end
        // points come from WorldToDeviceLineX.
        NLLocation nlLocation = new NLLocation(mapInfiniteLine.StartLocation.x + 9.99999999999999E+09, mapInfiniteLine.StartLocation.y, mapInfiniteLine.StartLocation.z);
        nlLocation = nlLocation.RotateAround(mapInfiniteLine.StartLocation, mapInfiniteLine.Azimuth);
        Point deviceCoordinate1;
        Point deviceCoordinate2;
        // Returns before any pen change when the transform reports false.
        if (!this._transformer.WorldToDeviceLineX(mapInfiniteLine.StartLocation, nlLocation, out deviceCoordinate1, out deviceCoordinate2, true)) return;
        if (mapInfiniteLine.SelectFlag || mapInfiniteLine.LineWidth > 0 || (mapInfiniteLine.Color != this.CurrentPen.Color && mapInfiniteLine.Color != Color.Empty))
        {
          float width = mapInfiniteLine.SelectFlag ? 3f : (float) mapInfiniteLine.LineWidth;
          Color penColor = this.CurrentPen.Color;
          if (mapInfiniteLine.Color != Color.Empty)
            penColor = mapInfiniteLine.Color;
          this.SelectPen(penColor, width);
        }
        Point[] points = new Point[2];
        points[0] = deviceCoordinate1;
        points[1] = deviceCoordinate2;
        this._g.DrawLines(this.CurrentPen, points);
        // An arrowhead of fixed size 8 marks the device end point, using Azimuth as its angle.
        this.DrawArrow(8, deviceCoordinate2, 0, mapInfiniteLine.Azimuth);
        CurrentPen = currentPen;
      }

      /// <summary>
      /// Draws the line and an optional arrow, then a label laid along it, rotated to the line's
      /// direction and sized to fit its on-screen length.
      /// </summary>
      public void DrawMapLineText(IMapLineText mapLineText)
      {
        Point pt0;
        Point pt1;
        if (!this._transformer.WorldToDeviceLineX(((IMapSegment) mapLineText).Location1, ((IMapSegment) mapLineText).Location2, out pt0, out pt1, true)) return;
        System.Drawing.Pen currentPen = this.CurrentPen;
        if (mapLineText.SelectFlag || mapLineText.LineWidth > 0 || (mapLineText.Color != this.CurrentPen.Color && mapLineText.Color != Color.Empty))
        {
          float lineWidth = mapLineText.SelectFlag ? 3f : (float) mapLineText.LineWidth;
          Color penColor = this.CurrentPen.Color;
          if (mapLineText.Color != Color.Empty)
            penColor = mapLineText.Color;
          this.SelectPen(penColor, lineWidth);
        }
        Point[] points = new Point[2];
        points[0].X = pt0.X;
        points[0].Y = pt0.Y;
        points[1].X = pt1.X;
        points[1].Y = pt1.Y;
        this._g.DrawLines(this.CurrentPen, points);
        int deltaX = pt1.X - pt0.X;
        int deltaY = pt1.Y - pt0.Y;
        // deviceLength is computed before the arrow branch clamps it; lineLength below recomputes
        // the same length unclamped for the label.
        int deviceLength = (int) Math.Sqrt((double) deltaX * (double) deltaX + (double) deltaY * (double) deltaY);
        if (mapLineText.DrawArrowsFlag)
        {
          if (deviceLength < 60)
            deviceLength = 60;
          else if (deviceLength > 120)
            deviceLength = 120;
          double angle = NLMath.LineAngle(((IMapSegment) mapLineText).Location1.x, ((IMapSegment) mapLineText).Location1.y, ((IMapSegment) mapLineText).Location2.x, ((IMapSegment) mapLineText).Location2.y);
          this.DrawArrow((int) (deviceLength * 0.1), pt1, 2, angle);
        }
        // The pen is restored before the label, which is drawn with a brush rather than the pen.
        this.CurrentPen = currentPen;
        if (string.IsNullOrEmpty(mapLineText.Name)) return;
        // Inverse writes the line's angle into direction, which is normalised with Mod2PI both
        // before and after the flip below.
        double direction;
        ((IMapSegment) mapLineText).Location1.Inverse(((IMapSegment) mapLineText).Location2, out direction);
        int lineLength = (int) Math.Sqrt((double) (deltaX * deltaX + deltaY * deltaY));
        // The font size is three quarters of the pixels available per character; e.g. a 200-pixel
        // line with a 10-character name gives 15, later capped to 14, and below 7 no label is
        // drawn.
        int fontSize = (int) ((double) lineLength / (double) mapLineText.Name.Length * 0.75);
        if (fontSize < 7) return;
        direction = NLMath.Mod2PI(direction);
        // When Location1 lies to the right of Location2 the angle is turned by π so the text does
        // not read upside down; a vertical line with TextOverLineFlag set is instead given a fixed
        // π/2.
        if (mapLineText.TextOverLineFlag && NLMath.IsZeroDistance(((IMapSegment) mapLineText).Location2.x - ((IMapSegment) mapLineText).Location1.x))
          direction = Math.PI / 2.0;
        else if (((IMapSegment) mapLineText).Location1.x > ((IMapSegment) mapLineText).Location2.x)
          direction += Math.PI;
        direction = NLMath.Mod2PI(direction);
        // Converted to whole degrees by truncation, e.g. 1.0 radian becomes 57.
        int textAngle = (int) (direction * 180.0 / Math.PI);
        fontSize = Math.Min(14, fontSize);
        Font fnt;
        lock (GCMapObjectDrawer.TextFont)
        {
          // A resized copy of TextFont is made under the shared lock and disposed once the label
          // is drawn.
          fnt = new Font(GCMapObjectDrawer.TextFont.Name, (float) fontSize, GCMapObjectDrawer.TextFont.Style);
        }
        Point point = new Point();
        point.X = pt0.X;
        point.Y = pt0.Y;
        SizeF textSize = this._g.MeasureString(mapLineText.Name, fnt);
        int textOffset = 0;
        // The label is centred on the line's own length, not the arrow length clamped above.
        if (lineLength > textSize.Width)
          textOffset = (lineLength - (int) textSize.Width) / 2;
        // The offset from the line's start, in world directions: device Y grows downward.
        NLLocation placement = new NLLocation(0.0, 0.0);
        // When TextOverLineFlag is false, the label is moved fontSize units off the line in the
        // direction − π/2; it is then moved textOffset along the line from pt0.
        if (!mapLineText.TextOverLineFlag)
          placement = placement.Traverse2D(direction - Math.PI / 2.0, (double) fontSize);
        placement = placement.Traverse2D(direction, (double) textOffset);
        point.X = point.X + (int) placement.x;
        point.Y = point.Y - (int) placement.y;
        Brush brush = new SolidBrush(mapLineText.TextColor);
        StringFormat sf = new StringFormat();
        sf.Alignment = StringAlignment.Center;
        sf.LineAlignment = StringAlignment.Center;
        sf.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
        // Centre alignment makes point the middle of the rotated label.
        MainMapClass.theGUISettings.DrawRotatedText(mapLineText.Name, this._g, fnt, brush, sf, point.X, point.Y, textAngle);
        sf.Dispose();
        brush.Dispose();
        fnt.Dispose();
      }
    }
}
