using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
  public class GCMapBasicDrawer : IDisposable
  {
    protected Graphics _g;
    protected IntPtr _deviceContextHDC;
    protected IGCMapTransformer _transformer;
    protected Rectangle _deviceRect;

    // The pens, brushes and fonts that are always used.
    protected Pen CurrentPen;
    protected Brush BlackBrush;
    protected static Font TextFont;
    protected static Font SelectedTextFont;
    protected static StringFormat TextFormat;

    // All the pens
    private List<Pen> _pens = new List<Pen>();
    private Dictionary<Pen, float> _penWidths = new Dictionary<Pen, float>();

    /// <summary>
    /// Constructor
    /// </summary>
    public GCMapBasicDrawer()
    {
      _deviceContextHDC = IntPtr.Zero;
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~GCMapBasicDrawer()
    {
      Dispose(false);
    }

    /// <summary>
    /// Call when all done with it.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Implementation of Dispose
    /// </summary>
    /// <param name="isDisposing"></param>
    protected virtual void Dispose(bool isDisposing)
    {
      // The graphics, brush and pens are released only when disposing; a finalizer must not touch
      // other managed objects, which may already have been finalized.
      if (isDisposing)
      {
        if (_g != null)
        {
          _g.Dispose();
          _g = null;
        }
        _cleanup_pens();
        lock (_pens)
        {
          foreach (Pen pen in _pens)
            pen.Dispose();
          _pens.Clear();
          _penWidths.Clear();
        }
      }
    }

    /// <summary>
    /// The fonts and format are static and shared by every drawer. This must run before DrawText,
    /// which locks on TextFont.
    /// </summary>
    internal static void InitializeFonts()
    {
      TextFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);

      TextFormat = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
      TextFormat.Alignment = StringAlignment.Near;
      TextFormat.LineAlignment = StringAlignment.Center;

      SelectedTextFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Bold);
    }

    /// <summary>
    /// All drawers lose the shared fonts at once; DrawText fails until InitializeFonts runs again.
    /// </summary>
    internal static void DisposeFonts()
    {
      if (TextFont != null)
      {
        TextFont.Dispose();
        TextFont = null;
      }

      if (TextFormat != null)
      {
        TextFormat.Dispose();
        TextFormat = null;
      }

      if (SelectedTextFont != null)
      {
        SelectedTextFont.Dispose();
        SelectedTextFont = null;
      }
    }

    private void _setup_pens()
    {
      // Width 0 gives a one-pixel pen at any scale. This also makes CurrentPen non-null again
      // after _cleanup_pens cleared it.
      SelectPen(Color.Black, 0.0f);
      BlackBrush = new SolidBrush(Color.Black);
    }

    private void _cleanup_pens()
    {
      // Only the selection is cleared; the cached pens stay in _pens and are found again on the
      // next SetupDrawing.
      CurrentPen = null;

      if (BlackBrush != null)
      {
        BlackBrush.Dispose();
        BlackBrush = null;
      }
    }

    /// <summary>
    /// Specify the device context to use for the drawing.  This could be the screen (as returned by GetDC), or in the case
    /// of the MapPanel, an offscreen image surface.
    /// </summary>
    /// <param name="deviceContextHDC">Device context to be drawn into.</param>
    public virtual void SetDeviceContext(IntPtr deviceContextHDC)
    {
      _deviceContextHDC = deviceContextHDC;
    }

    /// <summary>
    /// Store the transformer in the mapview and the device width and height.
    /// </summary>
    /// <param name="transformer">The transformer.</param>
    /// <param name="width">The device width in pixels.</param>
    /// <param name="height">The device height in pixels.</param>
    public virtual void SetTransformer(IGCMapTransformer transformer, int width, int height)
    {
      _deviceRect.Width = width;
      _deviceRect.Height = height;
      _transformer = transformer;
    }

    /// <summary>
    /// Get everything ready for doing drawing.
    /// </summary>
    public virtual void SetupDrawing()
    {
      // Call SetDeviceContext first: the Graphics is built from the stored handle, and
      // FinishDrawing resets that handle to zero after each pass.
      _setup_pens();
      _g = Graphics.FromHdc(_deviceContextHDC);
    }

    /// <summary>
    /// The system.drawing object.
    /// </summary>
    /// <returns></returns>
    public Graphics GetDrawingSurface()
    {
      return _g;
    }

    /// <summary>
    /// The transformer used for the drawing.
    /// </summary>
    /// <returns></returns>
    public IGCMapTransformer GetDrawingTransformer()
    {
      return _transformer;
    }

    /// <summary>
    /// The size of the drawing surface.
    /// </summary>
    /// <returns></returns>
    public Rectangle GetDrawingSurfaceSize()
    {
      return _deviceRect;
    }

    /// <summary>
    /// Select a pen for drawing.
    /// </summary>
    /// <param name="penColor">The color of the drawn lines.</param>
    /// <param name="penWidth">The pen width, in points.</param>
    public void SelectPen(Color penColor, float penWidth)
    {
      // Pens are shared across calls and kept for the drawer's lifetime; a pen is reused when its
      // color and width match. System.Drawing color equality also compares whether a color is
      // named, so Color.Black and Color.FromArgb(0, 0, 0) give two separate pens.
      lock (_pens)
      {
        // Every pen in _pens has a width entry because both are added together below; the indexer
        // would throw for a pen missing from _penWidths. Only a solid pen is taken, not a dashed
        // one made by the other overload.
        Pen pen = _pens.FirstOrDefault(p => p.Color == penColor && _penWidths[p] == penWidth && p.DashStyle == DashStyle.Solid);
        if (pen == null)
        {
          pen = new Pen(penColor, penWidth);
          _penWidths[pen] = penWidth;
          _pens.Add(pen);
        }
        CurrentPen = pen;
      }
    }

    /// <summary>
    /// Select a pen for drawing.
    /// </summary>
    /// <param name="penColor">The color of the drawn lines.</param>
    /// <param name="penWidth">The pen width, in points.</param>
    /// <param name="dashStyle">The style of pen to use.</param>
    public void SelectPen(Color penColor, float penWidth, DashStyle dashStyle)
    {
      lock (_pens)
      {
        Pen pen = _pens.FirstOrDefault(p => p.Color == penColor && _penWidths[p] == penWidth && p.DashStyle == dashStyle);
        if (pen == null)
        {
          pen = new Pen(penColor, penWidth);
          pen.DashStyle = dashStyle;
          _penWidths[pen] = penWidth;
          _pens.Add(pen);
        }
        CurrentPen = pen;
      }
    }

    /// <summary>
    /// Draw a Point, which just means a box in this context.
    /// </summary>
    /// <param name="point">The world coordinate of the point to draw.  If it is outside the clipping bounds then nothing is drawn.</param>
    public void DrawPoint(NLLocation point)
    {
      // If this point is not in the clipper's rectangle then don't draw it.
      NLExtents e = _transformer.GetClipRect();

      if (!e.IsPointWithinExtents(point))
        return;

      // Get the device coordinate and draw the box.
      Point devpt;
      _transformer.WorldToDevice(point, out devpt);

      Rectangle r = new Rectangle();
      // Centers a 10 by 10 box on the point: device (100, 50) gives a box from (95, 45) to (105,
      // 55).
      r.X = devpt.X - 5;
      r.Y = devpt.Y - 5;
      r.Width = 10;
      r.Height = 10;

      _g.DrawRectangle(CurrentPen, r.X, r.Y, r.Width, r.Height);
    }

    /// <summary>
    /// Draw a line between two points.
    /// </summary>
    /// <param name="point1">The start point of the line.</param>
    /// <param name="point2">The end point of the line.</param>
    public void DrawLine(NLLocation point1, NLLocation point2)
    {
      Point dev1, dev2;

      // The transformer clips the line and converts its end points; nothing is drawn when it
      // returns false.
      if (_transformer.WorldToDeviceLineX(point1, point2, out dev1, out dev2, true))
        _g.DrawLine(CurrentPen, dev1.X, dev1.Y, dev2.X, dev2.Y);
    }

    /// <summary>
    /// Draw an Arc from point1 to point2.
    /// </summary>
    /// <param name="point1">The start point of the arc.</param>
    /// <param name="point2">The end point of the arc.</param>
    /// <param name="RadiusPoint">Center point of the arc.</param>
    /// <param name="bLeft">If true, arc will be drawn counter-clockwise from start to end, otherwise it will be drawn clockwise from start to end.</param>
    public void DrawArc(NLLocation point1, NLLocation point2, NLLocation RadiusPoint, bool bLeft)
    {
      // Turn our clipper into a bounding box, in world coordinates.  Any arc clipped to this
      // bounding box should appear correctly visible in the map display if it is drawn.
      NLExtents clipper = _transformer.GetClipRect();

      // Figure out the radius and starting angle of the arc
      double startAngle;
      // Only point1 sets the radius; point2 adds just its angle, so its distance from the center
      // is not used.
      double radius = RadiusPoint.Inverse(point1, out startAngle);

      // Figure out the ending angle of the arc
      double endAngle;
      RadiusPoint.Inverse(point2, out endAngle);

      // If the radius is zero, then there is nothing to see here people, move on.
      if (NLMath.IsZeroDistance(radius))
        return;

      // Two vertically adjacent device pixels converted to view space give the length of a pixel
      // in view units, which ConvertArcToPLine uses as its increment when it builds the nodes.
      _transformer.DeviceToView(new Point(0, 0), out NLLocation pixelView);
      NLLocation pixelBelow;
      _transformer.DeviceToView(new Point(0, 1), out pixelBelow);
      double dDeviceUnitInView = pixelView.Inverse(pixelBelow);

      ArcClipper clip = new ArcClipper();
      // Clipping can split the arc into several visible pieces; each solution is drawn as its own
      // polyline.
      clip.ClipArcToBox(clipper, RadiusPoint, radius, startAngle, endAngle, bLeft ? ArcDirection.ArcCounterClockwise : ArcDirection.ArcClockwise);

      foreach (ArcClipSolution solution in clip.GetSolutions())
      {
        VCOORD CenterPointModel = new VCOORD();
        CenterPointModel.x = RadiusPoint.x;
        CenterPointModel.y = RadiusPoint.y;
        CenterPointModel.z = 0;

        List<VCOORD> nodes = new List<VCOORD>();
        NLMath.ConvertArcToPLine(
                  CenterPointModel,
                  radius,
            solution.StartAngle,
            solution.EndAngle,
                  (bLeft) ? ArcDirection.ArcCounterClockwise : ArcDirection.ArcClockwise,
                  dDeviceUnitInView,
                  nodes);

        // Graphics.DrawLines needs at least two points, so shorter pieces are skipped.
        if (nodes.Count() >= 2)
        {
          Point[] nodesOnWindow = new Point[nodes.Count()];

          int i = 0;
          foreach (VCOORD node in nodes)
          {
            Point pixels;
            _transformer.WorldToDevice(new NLLocation(node.x, node.y, node.z), out pixels);
            nodesOnWindow[i++] = pixels;
          }
          _g.DrawLines(CurrentPen, nodesOnWindow);
        }
      }
    }

    /// <summary>
    /// Draw an arrow of a given length at the specified location specified at an angle
    /// </summary>
    /// <param name="iLength">Length of the arrow measuered from outmost point to the end of the tail of the arrow.</param>
    /// <param name="point">Location for the tip of the arrow.</param>
    /// <param name="iOffset">Offset measured back from the point to the point where the two lines meet, i.e. the size of the arrow head</param>
    /// <param name="dLineAngle">The angle the tip of the arrow will point at.</param>
    public void DrawArrow(int iLength, Point point, int iOffset, double dLineAngle)
    {
      // This is the angle from the noth and is handed to the function without modification, however
      // we need to map it into the correct axis orientation. In the case of X/Y (GEOG) then the angle
      // is to be flipped. If it is a grid system it is to be adjusted for the directionality of the grid. (e.g. for -Y it is flipped).  
      dLineAngle = Formatters.Instance.AdjustForGridDirection( dLineAngle);

      // The two wings of the arrow head, both starting along the X axis.
      VCOORD rWedge1 = new VCOORD();
      rWedge1.x = iLength;
      rWedge1.y = 0;
      rWedge1.z = 0;

      VCOORD rWedge2 = new VCOORD();
      rWedge2.x = iLength;
      rWedge2.y = 0;
      rWedge2.z = 0;

      // Swing the wings back to either side.
      NLMath.RotatePoint(ref rWedge1, 2.356194490192345);
      NLMath.RotatePoint(ref rWedge2, -2.356194490192345);

      // Move them back by the offset.
      rWedge1.x = rWedge1.x - iOffset;
      rWedge2.x = rWedge2.x - iOffset;

      // The point where the two wings meet.
      VCOORD iPoint = new VCOORD();
      iPoint.x = -iOffset;
      iPoint.y = 0;
      iPoint.z = 0;

      // Turn everything to the direction of the line.
      NLMath.RotatePoint(ref rWedge1, dLineAngle);
      NLMath.RotatePoint(ref rWedge2, dLineAngle);
      NLMath.RotatePoint(ref iPoint, dLineAngle);

      // Translate to the drawing point and adjust to screen coordinates (where Y reverses).
      rWedge1.x = rWedge1.x + point.X;
      // Screen Y grows downward, so the rotated Y offset is subtracted from the anchor rather than
      // added.
      rWedge1.y = point.Y - rWedge1.y;

      rWedge2.x = rWedge2.x + point.X;
      rWedge2.y = point.Y - rWedge2.y;

      iPoint.x = iPoint.x + point.X;
      iPoint.y = point.Y - iPoint.y;

      Point[] dPoints = new Point[3];

      // The casts truncate toward zero: 12.9 becomes 12 and -3.7 becomes -3.
      dPoints[0].X = (int)(rWedge1.x);
      dPoints[0].Y = (int)(rWedge1.y);

      dPoints[1].X = (int)(iPoint.x);
      dPoints[1].Y = (int)(iPoint.y);

      dPoints[2].X = (int)(rWedge2.x);
      dPoints[2].Y = (int)(rWedge2.y);

      // The head is filled in the current pen's color, so it matches the line drawn before it. The
      // brush is made for this call and freed after it.
      var brush = new SolidBrush(CurrentPen.Color);
      _g.FillPolygon(brush, dPoints);
      brush.Dispose();
    }

    /// <summary>
    /// Draw text at a point
    /// </summary>
    /// <param name="point">The location to place the text.</param>
    /// <param name="text">The text to draw.</param>
    /// <param name="format">The StringFormat object that describes how to draw the text.</param>
    public void DrawText(NLLocation point, string text, StringFormat format)
    {
      // If this point is not in the clipper's rectangle then don't draw it.
      NLExtents e = _transformer.GetClipRect();

      // The tolerance of 10.0 is much wider than the 0.1 used for icons.
      if (!e.IsPointWithinExtents(point, 10.0))
        return;

      // Convert the world location to a device pixel location.
      Point pt;
      _transformer.WorldToDevice(point, out pt);

      // Dont want to have racing condition on the fonts.
      lock (TextFont)
      {
        // Draw the text
        _g.DrawString(text, TextFont, BlackBrush, pt.X, pt.Y, format);
      }
    }

    public void DrawIcon(NLLocation point, Icon icon)
    {
      // If this point is not in the clipper's rectangle then don't draw it.
      NLExtents e = _transformer.GetClipRect();

      if (!e.IsPointWithinExtents(point, 0.1))
        return;

      // Convert the world location to a device pixel location.
      Point pt;
      _transformer.WorldToDevice(point, out pt);

      // Draw the icon centered on the given location.
      _g.DrawIcon(icon, pt.X - icon.Width / 2, pt.Y - icon.Height / 2);
    }

    /// <summary>
    /// End the drawing operation and clean things up.
    /// </summary>
    public virtual void FinishDrawing()
    {
      // Drawing again needs a new SetDeviceContext followed by SetupDrawing.
      _deviceContextHDC = IntPtr.Zero;
      
      if (_g != null)
      {
        _g.Dispose();
        _g = null;
      }

      // BlackBrush is disposed here, so DrawText needs another SetupDrawing before it can be used
      // again.
      _cleanup_pens();
    }
  }
}
