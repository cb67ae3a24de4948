using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapExtent
    {
        NLExtents GetExtents();
    }
}
