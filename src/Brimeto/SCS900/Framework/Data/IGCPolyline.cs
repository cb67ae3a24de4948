using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A line of the job, made of segments between its points.
    /// </summary>
    public interface IGCPolyline : IGCShapeObject
    {
        NLExtents Boundary { get; }
        Color GetColor();
        IGCPoint GetPoint(int index);
        IGCSegment GetSegment(int index);
        int PointCount { get; }
        int SegmentCount { get; }
    }
}
