using System;
using System.Collections.Generic;
using Brimeto.Notelib;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// The native object behind an entity wrapper: one entity of a DXF file, in the file's units.
    /// Vertices hold a polyline's vertices (a closed one repeats its first vertex), a point's
    /// location, an arc's centre or a face's four corners.
    /// </summary>
    internal class DxfEntityData
    {
        /// <summary>Colour number of an entity that takes its layer's colour.</summary>
        public const int ByLayer = 256;

        public CPDxfRecType Type;
        public NativeDxfLayer Layer;
        public string Name = "";
        public int Color = ByLayer;
        public bool Closed;
        public List<NLLocation> Vertices = new List<NLLocation>();
        /// <summary>An arc's radius and its angles, counter-clockwise from the x axis in radians.</summary>
        public double Radius;
        public double StartAngle;
        public double EndAngle;
        public NLExtents Extents = new NLExtents();
        /// <summary>The handle getCPtr hands out; the file frees it.</summary>
        public IntPtr Handle;

        /// <summary>The counter-clockwise sweep of an arc, in (0, 2π].</summary>
        public double Sweep
        {
            get
            {
                double sweep = NLMath.Mod2PI(EndAngle - StartAngle);
                return sweep > 0.0 ? sweep : 2.0 * Math.PI;
            }
        }

        public NLLocation ArcPoint(double angle)
        {
            NLLocation center = Vertices[0];
            return new NLLocation(center.x + Radius * Math.Cos(angle), center.y + Radius * Math.Sin(angle), center.z);
        }

        /// <summary>The points drawn for the entity: arcs as chords of at most 5.625°, faces closed.</summary>
        public List<NLLocation> Outline()
        {
            if (Type == CPDxfRecType.CPDXFREC_ARC)
            {
                int count = Math.Max(2, (int)Math.Ceiling(Sweep / (Math.PI / 32.0)));
                List<NLLocation> points = new List<NLLocation>();
                for (int i = 0; i <= count; i++)
                    points.Add(ArcPoint(StartAngle + Sweep * i / count));
                return points;
            }
            if (Type == CPDxfRecType.CPDXFREC_3DFACE)
            {
                List<NLLocation> corners = Vertices.GetRange(0, FaceVertexCount());
                corners.Add(Vertices[0]);
                return corners;
            }
            return Vertices;
        }

        /// <summary>3, or 4 when the fourth corner differs from the third.</summary>
        public int FaceVertexCount()
        {
            return NLLocation.IsEqual(Vertices[2], Vertices[3]) ? 3 : 4;
        }

        /// <summary>The plan distance from (x, y) to the entity: to its segments, or to an arc itself.</summary>
        public double DistanceTo(double x, double y)
        {
            NLLocation location = new NLLocation(x, y);
            if (Type == CPDxfRecType.CPDXFREC_ARC)
            {
                double dx = x - Vertices[0].x, dy = y - Vertices[0].y;
                double fromStart = NLMath.Mod2PI(Math.Atan2(dy, dx) - StartAngle);
                if (fromStart <= Sweep)
                    return Math.Abs(Math.Sqrt(dx * dx + dy * dy) - Radius);
                return Math.Min(location.Inverse(ArcPoint(StartAngle)), location.Inverse(ArcPoint(EndAngle)));
            }
            List<NLLocation> points = Outline();
            double distance = points.Count > 0 ? location.Inverse(points[0]) : double.MaxValue;
            for (int i = 1; i < points.Count; i++)
                distance = Math.Min(distance, NLMath.DistanceToSegment(location, points[i - 1], points[i]));
            return distance;
        }

        /// <summary>True when (x, y) lies inside the ring of vertices (even-odd rule).</summary>
        public bool Contains(double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = Vertices.Count - 1; i < Vertices.Count; j = i++)
            {
                NLLocation a = Vertices[i], b = Vertices[j];
                if ((a.y > y) != (b.y > y) && x < (b.x - a.x) * (y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }
}
