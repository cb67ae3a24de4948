using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An extent added to the map's zoom full.
    /// </summary>
    public interface IMapExtent
    {
        NLExtents GetExtents();
    }
}
