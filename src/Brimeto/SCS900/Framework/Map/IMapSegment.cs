using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapSegment
    {
        NLLocation Location1 { get; }
        NLLocation Location2 { get; }
    }
}
