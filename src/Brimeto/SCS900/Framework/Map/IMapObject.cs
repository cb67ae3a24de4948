using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An object a map draws.
    /// </summary>
    public interface IMapObject
    {
        MapObjectType GetMapObjectType();
        bool UpdateExtents(NLExtents extents);
    }
}
