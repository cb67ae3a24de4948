using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public class MapPolyline : IMapObject
    {
        public MapPolyline()
        {
            throw new NotImplementedException(); // GEN
        }
        public void AddSegment(MapLineSegment segment)
        {
            throw new NotImplementedException(); // GEN
        }
        public MapObjectType GetMapObjectType()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool UpdateExtents(NLExtents extents)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
