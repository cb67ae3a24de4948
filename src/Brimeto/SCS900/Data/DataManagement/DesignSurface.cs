using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;
using SCS900DxfUnmanaged;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// A design surface: a net of triangles, such as the 3DFACEs of the design files. It gives the
    /// grade under a location, its contours and its section along a line. A surface without
    /// triangles is not loaded.
    /// </summary>
    public class DesignSurface : IDesignSurface
    {
        #region Data members
        /// <summary>The contours of a surface are at least this far apart.</summary>
        private const double MinContourInterval = 0.01;

        /// <summary>The minimum contour interval keeps the contour levels at most this many.</summary>
        private const int MaxContourLevels = 200;

        /// <summary>A surface that is not loaded.</summary>
        public static readonly DesignSurface Unloaded = new DesignSurface("", new NLLocation[0][]);

        private readonly string m_sName;
        private readonly List<NLLocation[]> m_triangles;
        private readonly NLExtents m_extents = new NLExtents();
        private readonly double m_dMinZ = double.MaxValue;
        private readonly double m_dMaxZ = double.MinValue;

        // A grid of buckets over the extent: each holds the triangles whose box reaches it.
        private readonly List<int>[] m_buckets;
        private readonly int m_iColumns;
        private readonly int m_iRows;
        private readonly double m_dBucketSize;
        #endregion

        /// <summary>A surface of triangles, each given by its three corners.</summary>
        public DesignSurface(string name, IEnumerable<NLLocation[]> triangles)
        {
            m_sName = name;
            m_triangles = triangles.ToList();
            foreach (NLLocation[] triangle in m_triangles)
            {
                foreach (NLLocation corner in triangle)
                {
                    m_extents.AddPoint(corner);
                    m_dMinZ = Math.Min(m_dMinZ, corner.z);
                    m_dMaxZ = Math.Max(m_dMaxZ, corner.z);
                }
            }
            if (m_triangles.Count == 0)
                return;

            // About two triangles a bucket, at most 1000 buckets a side.
            double size = Math.Max(Math.Sqrt(Math.Max(m_extents.Width * m_extents.Height, 1e-6) / m_triangles.Count * 2), 1e-3);
            size = Math.Max(size, Math.Max(m_extents.Width, m_extents.Height) / 1000);
            m_dBucketSize = size;
            m_iColumns = (int)(m_extents.Width / size) + 1;
            m_iRows = (int)(m_extents.Height / size) + 1;
            m_buckets = new List<int>[m_iColumns * m_iRows];
            for (int i = 0; i < m_triangles.Count; i++)
            {
                NLLocation[] t = m_triangles[i];
                int c0, r0, c1, r1;
                GetBucket(Math.Min(t[0].x, Math.Min(t[1].x, t[2].x)), Math.Min(t[0].y, Math.Min(t[1].y, t[2].y)), out c0, out r0);
                GetBucket(Math.Max(t[0].x, Math.Max(t[1].x, t[2].x)), Math.Max(t[0].y, Math.Max(t[1].y, t[2].y)), out c1, out r1);
                for (int c = c0; c <= c1; c++)
                {
                    for (int r = r0; r <= r1; r++)
                    {
                        int index = r * m_iColumns + c;
                        if (m_buckets[index] == null)
                            m_buckets[index] = new List<int>();
                        m_buckets[index].Add(i);
                    }
                }
            }
        }

        /// <summary>
        /// The surface of the 3DFACEs of the DXF files (a face of four corners makes two
        /// triangles), named after the files. A file that cannot be read is told of in messages.
        /// </summary>
        public static DesignSurface FromDxfFiles(IEnumerable<string> fileNames, ICollection<string> messages)
        {
            List<NLLocation[]> triangles = new List<NLLocation[]>();
            List<string> names = new List<string>();
            foreach (string fileName in fileNames)
            {
                names.Add(Path.GetFileNameWithoutExtension(fileName));
                using (NativeDxfFile dxfFile = new NativeDxfFile())
                using (NativeDxfReader reader = new NativeDxfReader(false))
                {
                    if (reader.ReadDXF(fileName, dxfFile) != 0)
                    {
                        messages.Add(Path.GetFileName(fileName) + ": the design surface could not be read");
                        continue;
                    }
                    NativeDxfObjectIterator iterator = new NativeDxfObjectIterator(dxfFile, true);
                    iterator.StartIterate();
                    for (NativeDxfEntity entity = iterator.Iterate(); entity != null; entity = iterator.Iterate())
                    {
                        if (entity.GetRecType() != CPDxfRecType.CPDXFREC_3DFACE)
                            continue;
                        NativeDxfFace face = new NativeDxfFace(NativeDxfEntity.getCPtr(entity), false);
                        NLLocation[] corners = new NLLocation[face.GetVertexCount()];
                        for (int i = 0; i < corners.Length; i++)
                        {
                            double x, y, z;
                            face.GetVertexWcsLoc(i).GetPosition(out x, out y, out z);
                            corners[i] = new NLLocation(x, y, z);
                        }
                        triangles.Add(new[] { corners[0], corners[1], corners[2] });
                        if (corners.Length == 4)
                            triangles.Add(new[] { corners[0], corners[2], corners[3] });
                    }
                }
            }
            return new DesignSurface(string.Join(", ", names), triangles);
        }

        #region IDesignSurface
        public string GetDesignName()
        {
            return m_sName;
        }

        public bool IsLoaded()
        {
            return m_triangles.Count > 0;
        }

        public bool IsRoad()
        {
            return false;
        }

        /// <summary>The extent of the surface; empty when it is not loaded.</summary>
        public NLExtents GetExtents()
        {
            return new NLExtents(m_extents);
        }

        /// <summary>The elevation of the surface under the location; false outside the surface.</summary>
        public bool GetGradeFromSurface(NLLocation location, ref double elevation)
        {
            return GetGradeFromSurface(location, SurfaceOffsetType.Vertical, 0, ref elevation);
        }

        /// <summary>
        /// The elevation under the location of the surface moved by the offset: up by it
        /// (Vertical), or by it at right angles to the triangle there (Perpendicular).
        /// </summary>
        public bool GetGradeFromSurface(NLLocation location, SurfaceOffsetType offsetType, double offset, ref double elevation)
        {
            if (!IsLoaded() || !location.IsValid() || !m_extents.IsPointWithinExtents(location))
                return false;

            int column, row;
            GetBucket(location.x, location.y, out column, out row);
            List<int> bucket = m_buckets[row * m_iColumns + column];
            if (bucket == null)
                return false;
            foreach (int index in bucket)
            {
                double z, gradeX, gradeY;
                if (Interpolate(m_triangles[index], location.x, location.y, out z, out gradeX, out gradeY))
                {
                    if (offsetType == SurfaceOffsetType.Perpendicular)
                        offset *= Math.Sqrt(1 + gradeX * gradeX + gradeY * gradeY);
                    elevation = z + offset;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The smallest contour interval: one that gives at most MaxContourLevels levels, and
        /// not below MinContourInterval. 0 for a surface that is not loaded.
        /// </summary>
        public double GetMinimumContourInterval()
        {
            if (!IsLoaded())
                return 0;
            return Math.Max(MinContourInterval, (m_dMaxZ - m_dMinZ) / MaxContourLevels);
        }

        /// <summary>The contours at MapOptionArgs.IntervalDesignContours, a polyline a level.</summary>
        public void GenerateSurfaceInPlanView(List<IMapPolyLine> polyLineList)
        {
            foreach (List<NLLocation[]> level in GetContours(MapOptionArgs.IntervalDesignContours.DoubleValue).Values)
            {
                MapPolyline polyline = new MapPolyline();
                foreach (NLLocation[] segment in level)
                    polyline.AddSegment(new MapLineSegment { Location1 = segment[0], Location2 = segment[1] });
                polyLineList.Add(polyline);
            }
        }
        #endregion

        #region Geometry
        /// <summary>
        /// The contour segments of the surface at every multiple of the interval, by level. None
        /// when the interval is not positive.
        /// </summary>
        internal SortedDictionary<double, List<NLLocation[]>> GetContours(double interval)
        {
            SortedDictionary<double, List<NLLocation[]>> contours = new SortedDictionary<double, List<NLLocation[]>>();
            if (!(interval > 0) || NLConstants.IsMissingValue(interval))
                return contours;

            foreach (NLLocation[] t in m_triangles)
            {
                long first = (long)Math.Ceiling(Math.Min(t[0].z, Math.Min(t[1].z, t[2].z)) / interval);
                long last = (long)Math.Floor(Math.Max(t[0].z, Math.Max(t[1].z, t[2].z)) / interval);
                for (long k = first; k <= last; k++)
                {
                    double level = k * interval;
                    NLLocation[] segment = Slice(t, level);
                    if (segment == null)
                        continue;
                    List<NLLocation[]> segments;
                    if (!contours.TryGetValue(level, out segments))
                    {
                        segments = new List<NLLocation[]>();
                        contours[level] = segments;
                    }
                    segments.Add(segment);
                }
            }
            return contours;
        }

        /// <summary>
        /// The section of the surface along the line through origin in the direction of the
        /// azimuth: the runs of the line over the surface, each a list of surface locations in the
        /// order of their distance along the line, with a location where the line enters and
        /// leaves each triangle.
        /// </summary>
        internal List<List<NLLocation>> GetSection(NLLocation origin, double azimuth)
        {
            double dirX = Math.Sin(azimuth);
            double dirY = Math.Cos(azimuth);
            List<Tuple<double, double, NLLocation[]>> spans = new List<Tuple<double, double, NLLocation[]>>();
            foreach (NLLocation[] t in m_triangles)
            {
                // Clip the line to the triangle: on each edge's inner side (signed area).
                double orientation = Cross(t[0], t[1], t[2].x, t[2].y);
                if (NLMath.IsZeroDistance(orientation))
                    continue;
                double t0 = double.MinValue;
                double t1 = double.MaxValue;
                for (int i = 0; i < 3 && t0 < t1; i++)
                {
                    NLLocation a = t[i];
                    NLLocation b = t[(i + 1) % 3];
                    double side = Cross(a, b, origin.x, origin.y) * Math.Sign(orientation);
                    double rate = ((b.x - a.x) * dirY - (b.y - a.y) * dirX) * Math.Sign(orientation);
                    if (rate == 0)
                    {
                        if (side < 0)
                            t1 = t0;
                    }
                    else if (rate > 0)
                        t0 = Math.Max(t0, -side / rate);
                    else
                        t1 = Math.Min(t1, -side / rate);
                }
                if (t1 - t0 > 1e-9)
                    spans.Add(Tuple.Create(t0, t1, t));
            }

            List<List<NLLocation>> runs = new List<List<NLLocation>>();
            List<NLLocation> run = null;
            double runEnd = 0;
            foreach (Tuple<double, double, NLLocation[]> span in spans.OrderBy(s => s.Item1))
            {
                if (run == null || Math.Abs(span.Item1 - runEnd) > 1e-6)
                {
                    run = new List<NLLocation>();
                    runs.Add(run);
                    run.Add(SectionPoint(span.Item3, origin, dirX, dirY, span.Item1));
                }
                run.Add(SectionPoint(span.Item3, origin, dirX, dirY, span.Item2));
                runEnd = span.Item2;
            }
            return runs;
        }

        /// <summary>The location at the distance along the line, on the plane of the triangle.</summary>
        private static NLLocation SectionPoint(NLLocation[] triangle, NLLocation origin, double dirX, double dirY, double distance)
        {
            NLLocation location = new NLLocation(origin.x + distance * dirX, origin.y + distance * dirY);
            double gradeX, gradeY;
            Interpolate(triangle, location.x, location.y, out location.z, out gradeX, out gradeY);
            return location;
        }

        /// <summary>
        /// The elevation and the slope (dz/dx, dz/dy) of the triangle's plane at (x, y); false
        /// when the point is outside the triangle (the plane's values are set all the same) or
        /// the triangle has no area.
        /// </summary>
        private static bool Interpolate(NLLocation[] t, double x, double y, out double z, out double gradeX, out double gradeY)
        {
            z = gradeX = gradeY = 0;
            double x1 = t[1].x - t[0].x, y1 = t[1].y - t[0].y, z1 = t[1].z - t[0].z;
            double x2 = t[2].x - t[0].x, y2 = t[2].y - t[0].y, z2 = t[2].z - t[0].z;
            double det = x1 * y2 - x2 * y1;
            if (Math.Abs(det) < 1e-12)
                return false;
            double px = x - t[0].x;
            double py = y - t[0].y;
            double u = (px * y2 - x2 * py) / det;
            double v = (x1 * py - px * y1) / det;
            z = t[0].z + u * z1 + v * z2;
            gradeX = (z1 * y2 - z2 * y1) / det;
            gradeY = (z2 * x1 - z1 * x2) / det;
            const double tolerance = 1e-9;
            return u >= -tolerance && v >= -tolerance && u + v <= 1 + tolerance;
        }

        /// <summary>The segment where the level cuts the triangle, or null.</summary>
        private static NLLocation[] Slice(NLLocation[] t, double level)
        {
            List<NLLocation> cuts = new List<NLLocation>();
            for (int i = 0; i < 3; i++)
            {
                NLLocation a = t[i];
                NLLocation b = t[(i + 1) % 3];
                if ((a.z >= level) != (b.z >= level))
                {
                    double f = (level - a.z) / (b.z - a.z);
                    cuts.Add(new NLLocation(a.x + f * (b.x - a.x), a.y + f * (b.y - a.y), level));
                }
            }
            if (cuts.Count != 2 || NLMath.IsZeroDistance(cuts[0].Inverse(cuts[1])))
                return null;
            return cuts.ToArray();
        }

        /// <summary>Twice the signed area of the triangle a, b, (x, y): positive when it turns left.</summary>
        private static double Cross(NLLocation a, NLLocation b, double x, double y)
        {
            return (b.x - a.x) * (y - a.y) - (b.y - a.y) * (x - a.x);
        }

        private void GetBucket(double x, double y, out int column, out int row)
        {
            column = Math.Max(0, Math.Min(m_iColumns - 1, (int)((x - m_extents.Left) / m_dBucketSize)));
            row = Math.Max(0, Math.Min(m_iRows - 1, (int)((y - m_extents.Bottom) / m_dBucketSize)));
        }
        #endregion
    }
}
