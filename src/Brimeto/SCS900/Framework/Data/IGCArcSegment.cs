using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCArcSegment : IGCSegment
    {
        NLLocation RadiusPoint { get; }
        bool Left { get; }
    }
}
