using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapObject
    {
        MapObjectType GetMapObjectType();
        bool UpdateExtents(NLExtents extents);
    }
}
