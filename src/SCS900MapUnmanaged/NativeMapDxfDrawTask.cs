using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.Notelib.Units;
using Brimeto.SCS900.BlueBerryTask;
using SCS900DxfUnmanaged;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// Draws the entities of a DXF file into a device context a part at a time, and keeps the
    /// avoidance zones of an avoidance file. Everything runs on the UI thread, so pausing and
    /// cancelling are plain state changes. Drawing is in the file's units, the units of the
    /// transformer's world; positions, tolerances and zone extents are in metres.
    /// </summary>
    public class NativeMapDxfDrawTask : IDisposable
    {
        #region GPSPositionUpdated results
        /// <summary>The position was not checked: zones suspended, none created, or no position.</summary>
        public const int PositionNotChecked = -1;
        public const int PositionOutside = 0;
        /// <summary>Outside every zone but within the warning tolerance of one.</summary>
        public const int PositionInWarningZone = 1;
        public const int PositionInAvoidanceZone = 2;
        #endregion

        private const int EntitiesPerStepLow = 100;
        private const int EntitiesPerStepHigh = 500;
        /// <summary>Colours of the DXF colour numbers 0 to 9; others are black.</summary>
        private static readonly Color[] s_colors =
        {
            Color.Black, Color.Red, Color.Gold, Color.Green, Color.DarkCyan, Color.Blue, Color.Magenta, Color.Black, Color.Gray, Color.LightGray
        };

        private BlueBerryTaskStatus m_status = BlueBerryTaskStatus.Stop;
        private bool m_bFinished;
        private bool m_bCancelled;
        private IntPtr m_hwnd;
        private List<DxfEntityData> m_toDraw = new List<DxfEntityData>();
        private int m_iNext;
        private NativeDeviceContext m_deviceContext;
        private NativeMapTransformer m_transformer;
        private bool m_bAvoidanceZone;

        private List<DxfEntityData> m_zones = new List<DxfEntityData>();
        /// <summary>The warning tolerance in metres; negative while no warning zones are made.</summary>
        private double m_dWarningTolerance = -1.0;
        private double m_dUnitsToMeters = 1.0;
        /// <summary>Only zones meeting this extent (metres) count; all when null.</summary>
        private NLExtents m_zoneExtents;
        private bool m_bSuspended;

        public NativeMapDxfDrawTask()
        {
        }

        public virtual void Dispose()
        {
            m_toDraw.Clear();
            m_zones.Clear();
            m_deviceContext = null;
            m_transformer = null;
        }

        #region Drawing
        /// <summary>
        /// Prepares drawing the entities of the file on layers that are not frozen and within the
        /// transformer's clip extent; ExecuteOneStep draws them. An avoidance file is drawn in red
        /// with its warning bands, and gives the zones when none were created.
        /// </summary>
        public void DrawDxf(NativeDxfFile dxfFile, NativeDeviceContext deviceContext, NativeMapTransformer transformer, bool isAvoidanceZone)
        {
            Reset();
            m_deviceContext = deviceContext;
            m_transformer = transformer;
            m_bAvoidanceZone = isAvoidanceZone;
            m_status = BlueBerryTaskStatus.Start;
            if (dxfFile == null || deviceContext == null || deviceContext.m_hDC == IntPtr.Zero || transformer == null)
            {
                Finish();
                return;
            }
            if (isAvoidanceZone && m_zones.Count == 0)
                CreateAvoidanceZones(dxfFile);

            double minX, maxX, minY, maxY;
            transformer.GetClipExtent(out minX, out maxX, out minY, out maxY);
            NLExtents clip = new NLExtents(maxY, minY, minX, maxX);
            m_toDraw = dxfFile.Entities.FindAll(e => !e.Layer.m_bFrozen && clip.IsIntersectWith(e.Extents));
        }

        /// <summary>Draws the next entities, more of them at high frequency.</summary>
        public void ExecuteOneStep(NativeBlueBerryTaskFrequency frequency)
        {
            if (m_status == BlueBerryTaskStatus.Start)
                DrawUpTo(m_iNext + (frequency == NativeBlueBerryTaskFrequency.blueberry_high ? EntitiesPerStepHigh : EntitiesPerStepLow));
        }

        /// <summary>Draws the rest at once.</summary>
        public bool FinishNow()
        {
            if (m_status == BlueBerryTaskStatus.Start || m_status == BlueBerryTaskStatus.Paused)
                DrawUpTo(m_toDraw.Count);
            return true;
        }

        /// <summary>Fills the zones in red (bFlashZoneNow) or yellow, the two phases of a flash.</summary>
        public void DrawFlashZone(NativeDeviceContext deviceContext, NativeMapTransformer transformer, bool bFlashZoneNow)
        {
            if (m_bSuspended || deviceContext == null || deviceContext.m_hDC == IntPtr.Zero || transformer == null)
                return;
            using (Graphics g = Graphics.FromHdc(deviceContext.m_hDC))
            using (Brush brush = new SolidBrush(bFlashZoneNow ? Color.Red : Color.Yellow))
            {
                foreach (DxfEntityData zone in ActiveZones())
                    g.FillPolygon(brush, ToDevice(zone.Vertices, transformer));
            }
            Invalidate();
        }

        /// <summary>The window invalidated when drawing finishes.</summary>
        public void SetHwnd(IntPtr hwnd)
        {
            m_hwnd = hwnd;
        }

        private void DrawUpTo(int end)
        {
            end = Math.Min(end, m_toDraw.Count);
            using (Graphics g = Graphics.FromHdc(m_deviceContext.m_hDC))
            {
                if (m_iNext == 0 && m_bAvoidanceZone)
                    DrawWarningBands(g);
                for (; m_iNext < end; m_iNext++)
                    DrawEntity(g, m_toDraw[m_iNext]);
            }
            if (m_iNext >= m_toDraw.Count)
                Finish();
        }

        private void DrawEntity(Graphics g, DxfEntityData entity)
        {
            int colorNumber = entity.Color == DxfEntityData.ByLayer ? entity.Layer.m_iColor : entity.Color;
            Color color = m_bAvoidanceZone ? Color.Red : colorNumber >= 0 && colorNumber < s_colors.Length ? s_colors[colorNumber] : Color.Black;
            Point[] points = ToDevice(entity.Outline(), m_transformer);
            if (entity.Type == CPDxfRecType.CPDXFREC_POINT)
            {
                using (Brush brush = new SolidBrush(color))
                    g.FillRectangle(brush, points[0].X - 1, points[0].Y - 1, 3, 3);
            }
            else if (points.Length > 1)
            {
                using (Pen pen = new Pen(color))
                    g.DrawLines(pen, points);
            }
        }

        /// <summary>A translucent yellow band of the warning tolerance on each side of every zone's outline.</summary>
        private void DrawWarningBands(Graphics g)
        {
            if (m_dWarningTolerance <= 0.0)
                return;
            foreach (DxfEntityData zone in ActiveZones())
            {
                NLLocation v = zone.Vertices[0];
                int x0, y0, x1, y1;
                m_transformer.WorldToDevice(v.x, v.y, out x0, out y0);
                m_transformer.WorldToDevice(v.x + m_dWarningTolerance / m_dUnitsToMeters, v.y, out x1, out y1);
                float width = 2.0f * (float)Math.Sqrt((x1 - x0) * (double)(x1 - x0) + (y1 - y0) * (double)(y1 - y0));
                using (Pen pen = new Pen(Color.FromArgb(128, Color.Yellow), Math.Max(1.0f, width)) { LineJoin = LineJoin.Round })
                    g.DrawLines(pen, ToDevice(zone.Vertices, m_transformer));
            }
        }

        private static Point[] ToDevice(List<NLLocation> locations, NativeMapTransformer transformer)
        {
            Point[] points = new Point[locations.Count];
            for (int i = 0; i < points.Length; i++)
            {
                int x, y;
                transformer.WorldToDevice(locations[i].x, locations[i].y, out x, out y);
                points[i] = new Point(x, y);
            }
            return points;
        }

        private void Finish()
        {
            m_bFinished = true;
            m_status = BlueBerryTaskStatus.Stop;
            Invalidate();
        }

        private void Invalidate()
        {
            Control control = m_hwnd == IntPtr.Zero ? null : Control.FromHandle(m_hwnd);
            if (control != null)
                control.Invalidate();
        }
        #endregion

        #region Task state
        /// <summary>Start while drawing, Paused, or Stop.</summary>
        public BlueBerryTaskStatus GetStatus()
        {
            return m_status;
        }

        public bool IsFinished()
        {
            return m_bFinished;
        }

        public bool IsCancelled()
        {
            return m_bCancelled;
        }

        public void Pause()
        {
            if (m_status == BlueBerryTaskStatus.Start)
                m_status = BlueBerryTaskStatus.Paused;
        }

        public void Resume()
        {
            if (m_status == BlueBerryTaskStatus.Paused)
                m_status = BlueBerryTaskStatus.Start;
        }

        /// <summary>Nothing to wait for: a pause takes effect at once.</summary>
        public void WaitForPauseToFinish()
        {
        }

        /// <summary>Stops a draw in progress; it counts as cancelled.</summary>
        public void StartCancelRequest()
        {
            if (m_status == BlueBerryTaskStatus.Start || m_status == BlueBerryTaskStatus.Paused)
            {
                m_bCancelled = true;
                m_status = BlueBerryTaskStatus.Stop;
            }
        }

        /// <summary>Nothing to wait for: a cancel takes effect at once.</summary>
        public void WaitForCancelToFinish()
        {
        }

        public void Reset()
        {
            m_status = BlueBerryTaskStatus.Stop;
            m_bFinished = false;
            m_bCancelled = false;
            m_toDraw = new List<DxfEntityData>();
            m_iNext = 0;
        }
        #endregion

        #region Avoidance zones
        /// <summary>The closed polylines of the file become the zones; false when it has none.</summary>
        public bool CreateAvoidanceZones(NativeDxfFile dxfFile)
        {
            m_zones = dxfFile == null ? new List<DxfEntityData>() : dxfFile.Entities.FindAll(e => e.Type == CPDxfRecType.CPDXFREC_POLYLINE
                && e.Vertices.Count > 3 && NLLocation.IsEqual(e.Vertices[0], e.Vertices[e.Vertices.Count - 1]));
            return m_zones.Count > 0;
        }

        /// <summary>A warning band of the tolerance (metres) around each zone; false without zones.</summary>
        public bool CreateWarningZones(double dAvoidanceZoneTolerance)
        {
            m_dWarningTolerance = dAvoidanceZoneTolerance >= 0.0 ? dAvoidanceZoneTolerance : -1.0;
            return m_zones.Count > 0 && m_dWarningTolerance >= 0.0;
        }

        /// <summary>
        /// Where a position (metres) is: PositionInAvoidanceZone (2), PositionInWarningZone (1),
        /// PositionOutside (0), or PositionNotChecked (-1) while suspended, without zones or
        /// without a position.
        /// </summary>
        public int GPSPositionUpdated(NativeLocation location)
        {
            double x, y, z;
            location.GetPosition(out x, out y, out z);
            if (m_bSuspended || m_zones.Count == 0 || NLConstants.IsMissingValue(x) || NLConstants.IsMissingValue(y))
                return PositionNotChecked;

            x /= m_dUnitsToMeters;
            y /= m_dUnitsToMeters;
            double tolerance = m_dWarningTolerance / m_dUnitsToMeters;
            int result = PositionOutside;
            foreach (DxfEntityData zone in ActiveZones())
            {
                if (zone.Contains(x, y))
                    return PositionInAvoidanceZone;
                if (tolerance >= 0.0 && zone.DistanceTo(x, y) <= tolerance)
                    result = PositionInWarningZone;
            }
            return result;
        }

        /// <summary>Limits the zones checked and flashed to those meeting the extent, in metres.</summary>
        public void SetExtents(double top, double bottom, double left, double right)
        {
            m_zoneExtents = new NLExtents(top, bottom, left, right);
        }

        /// <summary>The survey units (a SurveyUnits value) of the avoidance file; false for an unknown value.</summary>
        public bool SetUnits(int iSurveyUnits)
        {
            if (!Enum.IsDefined(typeof(SurveyUnits), iSurveyUnits))
                return false;
            m_dUnitsToMeters = NLConvert.UserUnitsToMeters(1.0, (SurveyUnits)iSurveyUnits);
            return true;
        }

        /// <summary>While suspended, positions are not checked and zones do not flash.</summary>
        public void SuspendAvoidanceZoneOperation(bool bSuspend)
        {
            m_bSuspended = bSuspend;
        }

        private IEnumerable<DxfEntityData> ActiveZones()
        {
            if (m_zoneExtents == null)
                return m_zones;
            NLExtents extents = new NLExtents(m_zoneExtents.Top / m_dUnitsToMeters, m_zoneExtents.Bottom / m_dUnitsToMeters,
                m_zoneExtents.Left / m_dUnitsToMeters, m_zoneExtents.Right / m_dUnitsToMeters);
            return m_zones.Where(e => e.Extents.IsIntersectWith(extents));
        }
        #endregion
    }
}
