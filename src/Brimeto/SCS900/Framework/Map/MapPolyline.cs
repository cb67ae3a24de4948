using System.Collections.Generic;
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>A polyline of the map made of straight segments, drawn black and 1 pixel wide.</summary>
    public class MapPolyline : IMapObject, IMapPolyLine
    {
        private readonly List<MapLineSegment> m_segments = new List<MapLineSegment>();

        public Color Color { get { return Color.Black; } }
        public int LineWidth { get { return 1; } }
        public bool DrawArrowsFlag { get { return false; } }
        public bool SelectFlag { get { return false; } }

        public void AddSegment(MapLineSegment segment)
        {
            m_segments.Add(segment);
        }

        public IEnumerable<IMapSegment> GetSegments()
        {
            return m_segments;
        }

        public MapObjectType GetMapObjectType()
        {
            return MapObjectType.POLYLINE;
        }

        /// <summary>Widens the extents to hold every segment end; true when they had to grow.</summary>
        public bool UpdateExtents(NLExtents extents)
        {
            bool bWidened = false;
            foreach (MapLineSegment segment in m_segments)
            {
                bWidened |= MapPoint.Widen(extents, segment.Location1);
                bWidened |= MapPoint.Widen(extents, segment.Location2);
            }
            return bWidened;
        }
    }
}
