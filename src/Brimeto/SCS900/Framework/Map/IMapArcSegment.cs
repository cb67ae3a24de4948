using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapArcSegment : IMapSegment
    {
        bool Left { get; }
        NLLocation RadiusLocation { get; }
    }
}
