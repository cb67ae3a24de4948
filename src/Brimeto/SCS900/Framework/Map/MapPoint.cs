using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public class MapPoint : IMapObject
    {
        public MapPoint()
        {
            throw new NotImplementedException(); // GEN
        }
        public NLLocation Location { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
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
