using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// An arc segment of a job line.
    /// </summary>
    public interface IGCArcSegment : IGCSegment
    {
        NLLocation RadiusPoint { get; }
        bool Left { get; }
    }
}
