using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An arc segment of a map polyline.
    /// </summary>
    public interface IMapArcSegment : IMapSegment
    {
        bool Left { get; }
        NLLocation RadiusLocation { get; }
    }
}
