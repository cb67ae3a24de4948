using System;
using Brimeto.Notelib;

namespace SCS900MapUnmanaged
{
    /// <summary>The state of a NativeRect (device pixels, y down).</summary>
    internal class RectObject
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// The map transformer behind a NativeMapTransformer handle.
    /// World to view: in a geodetic view the world point (x east, y north) becomes the Mercator
    /// coordinates of its geodetic position (x = longitude, y = ln((1 + sin lat)/(1 - sin lat))/2).
    /// View to device: when rotating, the view point is first turned counter-clockwise by (rotation
    /// angle - pi) about the centre of the view, so the default angle pi means no turn. The view
    /// rectangle is fitted to the device rectangle with one scale for x and y, widened about its
    /// centre in the direction that has room. Device coordinates are
    /// those of the buffer bitmap: the device rectangle starts at (BufferX, BufferY) past its own
    /// left and top, the margins being the buffer ratio times the device width and height. Device y
    /// grows downward (view maxY at the top); mirroring reverses x or y inside the device rectangle.
    /// </summary>
    internal class MapTransform
    {
        private int m_left;
        private int m_top;
        private int m_width = 1;
        private int m_height = 1;
        private double m_minX;
        private double m_maxX = 1.0;
        private double m_minY;
        private double m_maxY = 1.0;
        /// <summary>Device pixels per view unit.</summary>
        private double m_scale = 1.0;
        private double m_bufferRatio;
        private bool m_initialized;
        private bool m_mirrorX;
        private bool m_mirrorY;

        private bool m_rotate;
        private double m_cos = 1.0;
        private double m_sin;

        private bool m_geodetic;
        private CoordinateTransformDelegate m_planeToGeo;
        private CoordinateTransformDelegate m_geoToPlane;

        public MapTransform Clone()
        {
            return (MapTransform)MemberwiseClone();
        }

        #region Settings
        public bool IsInitialized
        {
            get { return m_initialized; }
            set { m_initialized = value; }
        }

        public double BufferRatio
        {
            set { m_bufferRatio = value; }
        }

        public int BufferX
        {
            get { return (int)Math.Round(m_bufferRatio * m_width); }
        }

        public int BufferY
        {
            get { return (int)Math.Round(m_bufferRatio * m_height); }
        }

        public double Scale
        {
            get { return m_scale; }
        }

        public bool MirrorX
        {
            set { m_mirrorX = value; }
        }

        public bool MirrorY
        {
            set { m_mirrorY = value; }
        }

        public bool Rotate
        {
            set { m_rotate = value; }
        }

        /// <summary>The view turns about its own centre, so the given centre (x, y) is not used.</summary>
        public void SetRotationAngle(double angle, double x, double y)
        {
            m_cos = Math.Cos(angle - Math.PI);
            m_sin = Math.Sin(angle - Math.PI);
        }

        public void SetGeodetic(bool geodetic)
        {
            m_geodetic = geodetic;
        }

        public void SetProjection(CoordinateTransformDelegate planeToGeo, CoordinateTransformDelegate geoToPlane)
        {
            m_planeToGeo = planeToGeo;
            m_geoToPlane = geoToPlane;
        }

        private bool IsGeodetic
        {
            get { return m_geodetic && m_planeToGeo != null && m_geoToPlane != null; }
        }
        #endregion

        #region View
        /// <summary>
        /// Fits the view (minX..maxX, minY..maxY) to the device rectangle with one scale, widening
        /// it about its centre; a zero or negative size is kept at a tiny minimum.
        /// </summary>
        public void ResetView(RectObject device, double minX, double maxX, double maxY, double minY)
        {
            m_left = device.left;
            m_top = device.top;
            m_width = Math.Max(device.right - device.left, 1);
            m_height = Math.Max(device.bottom - device.top, 1);

            double centerX = (minX + maxX) / 2.0;
            double centerY = (minY + maxY) / 2.0;
            double width = Math.Max(maxX - minX, Math.Max(1e-9, Math.Abs(centerX) * 1e-12));
            double height = Math.Max(maxY - minY, Math.Max(1e-9, Math.Abs(centerY) * 1e-12));
            m_scale = Math.Min(m_width / width, m_height / height);
            width = m_width / m_scale;
            height = m_height / m_scale;

            m_minX = centerX - width / 2.0;
            m_maxX = centerX + width / 2.0;
            m_minY = centerY - height / 2.0;
            m_maxY = centerY + height / 2.0;
            m_initialized = true;
        }

        public void GetViewExtent(out double minX, out double maxX, out double minY, out double maxY)
        {
            minX = m_minX;
            maxX = m_maxX;
            minY = m_minY;
            maxY = m_maxY;
        }

        /// <summary>Each side moves in by scale times the width (height); a negative scale zooms out.</summary>
        public void Zoom(RectObject device, double scale)
        {
            double dx = (m_maxX - m_minX) * scale;
            double dy = (m_maxY - m_minY) * scale;
            ResetView(device, m_minX + dx, m_maxX - dx, m_maxY - dy, m_minY + dy);
        }

        /// <summary>Moves the view by (right, up) view units.</summary>
        public void Pan(RectObject device, double right, double up)
        {
            ResetView(device, m_minX + right, m_maxX + right, m_maxY + up, m_minY + up);
        }

        /// <summary>The view seen by the whole buffer bitmap: the view widened by the margins.</summary>
        public NLExtents ViewClip()
        {
            double dx = BufferX / m_scale;
            double dy = BufferY / m_scale;
            return new NLExtents(m_maxY + dy, m_minY - dy, m_minX - dx, m_maxX + dx);
        }

        /// <summary>
        /// The world seen by the whole buffer bitmap: the view clip itself, or the bounding box of
        /// its corners in world coordinates when rotating or in a geodetic view.
        /// </summary>
        public NLExtents ClipExtent()
        {
            NLExtents view = ViewClip();
            if (!m_rotate && !IsGeodetic)
                return view;

            RectObject device = new RectObject();
            GetAdjustedDeviceRect(device);
            NLExtents world = new NLExtents();
            world.AddPoint(DeviceToWorld(device.left, device.top));
            world.AddPoint(DeviceToWorld(device.right, device.top));
            world.AddPoint(DeviceToWorld(device.left, device.bottom));
            world.AddPoint(DeviceToWorld(device.right, device.bottom));
            return world;
        }

        /// <summary>The device rectangle with the margins on every side, in device coordinates.</summary>
        public void GetAdjustedDeviceRect(RectObject rect)
        {
            rect.left = m_left;
            rect.top = m_top;
            rect.right = m_left + m_width + 2 * BufferX;
            rect.bottom = m_top + m_height + 2 * BufferY;
        }
        #endregion

        #region Conversions
        public void WorldToView(ref double x, ref double y, ref double z)
        {
            if (IsGeodetic)
                Project(ref x, ref y, ref z);
        }

        public NLLocation ViewToWorld(double x, double y)
        {
            double z = 0.0;
            if (!IsGeodetic)
                return new NLLocation(x, y);
            double north, east;
            m_geoToPlane(Math.Atan(Math.Sinh(y)), x, z, out north, out east, out z);
            return new NLLocation(east, north);
        }

        private void Project(ref double x, ref double y, ref double z)
        {
            double lat, lon, height;
            m_planeToGeo(y, x, z, out lat, out lon, out height);
            double sinLat = Math.Sin(lat);
            x = lon;
            y = Math.Log((1.0 + sinLat) / (1.0 - sinLat)) / 2.0;
            z = height;
        }

        /// <summary>When rotating, turns the view point about the centre of the view (by the angle, or back with -sin).</summary>
        private void Turn(ref double x, ref double y, double sin)
        {
            if (!m_rotate)
                return;
            double centerX = (m_minX + m_maxX) / 2.0;
            double centerY = (m_minY + m_maxY) / 2.0;
            double dx = x - centerX;
            double dy = y - centerY;
            x = centerX + dx * m_cos - dy * sin;
            y = centerY + dx * sin + dy * m_cos;
        }

        public void ViewToDevice(double x, double y, out double deviceX, out double deviceY)
        {
            Turn(ref x, ref y, m_sin);
            double u = (x - m_minX) * m_scale;
            double v = (m_maxY - y) * m_scale;
            deviceX = m_left + BufferX + (m_mirrorX ? m_width - u : u);
            deviceY = m_top + BufferY + (m_mirrorY ? m_height - v : v);
        }

        public void ViewToDevice(double x, double y, out int deviceX, out int deviceY)
        {
            double dx, dy;
            ViewToDevice(x, y, out dx, out dy);
            deviceX = Pixel(dx);
            deviceY = Pixel(dy);
        }

        public void DeviceToView(double deviceX, double deviceY, out double x, out double y)
        {
            double u = deviceX - m_left - BufferX;
            double v = deviceY - m_top - BufferY;
            x = m_minX + (m_mirrorX ? m_width - u : u) / m_scale;
            y = m_maxY - (m_mirrorY ? m_height - v : v) / m_scale;
            Turn(ref x, ref y, -m_sin);
        }

        public void WorldToDevice(double x, double y, out int deviceX, out int deviceY)
        {
            double z = 0.0;
            WorldToView(ref x, ref y, ref z);
            ViewToDevice(x, y, out deviceX, out deviceY);
        }

        public NLLocation DeviceToWorld(double deviceX, double deviceY)
        {
            double x, y;
            DeviceToView(deviceX, deviceY, out x, out y);
            return ViewToWorld(x, y);
        }

        /// <summary>Rounds to a pixel, kept within a range GDI+ can take.</summary>
        public static int Pixel(double value)
        {
            return (int)Math.Round(Math.Max(-1e9, Math.Min(1e9, value)));
        }
        #endregion

        #region Visibility and clipping
        /// <summary>Whether the world point lies in the view (or the buffer's view) widened by the cushion ratio of its size.</summary>
        public bool IsInView(NLLocation location, double cushionRatio, bool wholeBuffer)
        {
            if (location == null || !location.IsValid())
                return false;
            double x = location.x, y = location.y, z = location.z;
            WorldToView(ref x, ref y, ref z);
            Turn(ref x, ref y, m_sin);
            NLExtents view = wholeBuffer ? ViewClip() : new NLExtents(m_maxY, m_minY, m_minX, m_maxX);
            view.InflateExtents(view.Width * cushionRatio, view.Height * cushionRatio);
            return view.IsPointWithinExtents(new NLLocation(x, y));
        }

        /// <summary>
        /// Clips the view segment, turned with the view, to the view clip; t0 and t1 give the part
        /// kept as fractions of the segment. False when nothing is left.
        /// </summary>
        public bool ClipView(double x1, double y1, double x2, double y2, out double t0, out double t1)
        {
            Turn(ref x1, ref y1, m_sin);
            Turn(ref x2, ref y2, m_sin);
            return ViewClip().ClipFractions(x1, y1, x2, y2, out t0, out t1);
        }

        /// <summary>
        /// The world segment in device pixels, cut to the view clip first when clip is set. False
        /// when no part of it shows in the buffer.
        /// </summary>
        public bool WorldToDeviceLine(double x1, double y1, double x2, double y2, bool clip, out int ix1, out int iy1, out int ix2, out int iy2)
        {
            double z = 0.0, t0, t1;
            WorldToView(ref x1, ref y1, ref z);
            WorldToView(ref x2, ref y2, ref z);
            bool visible = ClipView(x1, y1, x2, y2, out t0, out t1);
            if (clip && visible)
            {
                double dx = x2 - x1;
                double dy = y2 - y1;
                x2 = x1 + t1 * dx;
                y2 = y1 + t1 * dy;
                x1 += t0 * dx;
                y1 += t0 * dy;
            }
            ViewToDevice(x1, y1, out ix1, out iy1);
            ViewToDevice(x2, y2, out ix2, out iy2);
            return visible;
        }
        #endregion
    }
}
