using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// Turns DXF lines into framework polylines. itemUnits is metres per unit of the file.
    /// </summary>
    public static class SCS900DxfUnmanagedLib
    {
        /// <summary>One straight segment per pair of successive vertices that differ.</summary>
        public static SCS900Polyline ConvertLine(NativeDxfPLine line, double itemUnits)
        {
            SCS900Polyline polyline = new SCS900Polyline();
            for (int i = 1; i < line.m_data.Vertices.Count; i++)
            {
                NLLocation v1 = line.m_data.Vertices[i - 1], v2 = line.m_data.Vertices[i];
                if (!NLLocation.IsEqual(v1, v2))
                    polyline.AddLineSegment(Scale(v1, itemUnits), Scale(v2, itemUnits));
            }
            return polyline;
        }

        /// <summary>One arc segment turning left (counter-clockwise) from the start to the end angle.</summary>
        public static SCS900Polyline ConvertLine(NativeDxfArc arc, double itemUnits)
        {
            DxfEntityData data = arc.m_data;
            SCS900Polyline polyline = new SCS900Polyline();
            polyline.AddArcSegment(Scale(data.ArcPoint(data.StartAngle), itemUnits), Scale(data.ArcPoint(data.EndAngle), itemUnits),
                Scale(data.Vertices[0], itemUnits), true);
            return polyline;
        }

        private static NLLocation Scale(NLLocation location, double itemUnits)
        {
            return new NLLocation(location.x * itemUnits, location.y * itemUnits, location.z * itemUnits);
        }
    }
}
