using System;
using System.Drawing;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A segment of a job line.
    /// </summary>
    public interface IGCSegment
    {
        IGCPoint Point1 { get; }
        IGCPoint Point2 { get; }
        Color SegmentColor { get; }
        SegmentType Type { get; }
    }
}
