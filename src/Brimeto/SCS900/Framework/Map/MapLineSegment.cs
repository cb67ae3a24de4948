using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>A straight segment of a map polyline.</summary>
    public class MapLineSegment : IMapLineSegment
    {
        public NLLocation Location1 { get; set; }
        public NLLocation Location2 { get; set; }
    }
}
