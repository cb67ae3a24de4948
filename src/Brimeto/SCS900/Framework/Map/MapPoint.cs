using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>A plain point of the map: a small black circle without a name.</summary>
    public class MapPoint : IMapObject, IMapPoint
    {
        public NLLocation Location { get; set; }
        public bool AlwaysDrawFlag { get { return false; } }
        public Bitmap Bitmap { get; set; }
        public Color Color { get { return Color.Black; } }
        public Icon Icon { get { return null; } }
        public bool IsFilled { get { return false; } }
        public string Name { get { return null; } }
        public int PointWidth { get { return 2; } }
        public bool SelectFlag { get { return false; } }
        public int SelectedWidth { get { return 2; } }

        public MapObjectType GetMapObjectType()
        {
            return MapObjectType.POINT;
        }

        /// <summary>Widens the extents to hold the location; true when they had to grow.</summary>
        public bool UpdateExtents(NLExtents extents)
        {
            return Widen(extents, Location);
        }

        /// <summary>Widens the extents to hold a valid location; true when they had to grow.</summary>
        internal static bool Widen(NLExtents extents, NLLocation location)
        {
            if (location == null || !location.IsValid() || extents.IsPointWithinExtents(location))
                return false;
            extents.AddPoint(location);
            return true;
        }
    }
}
