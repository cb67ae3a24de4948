using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A segment of a map polyline.
    /// </summary>
    public interface IMapSegment
    {
        NLLocation Location1 { get; }
        NLLocation Location2 { get; }
    }
}
