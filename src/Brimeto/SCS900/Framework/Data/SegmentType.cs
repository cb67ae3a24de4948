namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The geometry of a polyline segment. Several members are other names of one type.
    /// </summary>
    public enum SegmentType
    {
        Line,
        LINE = Line,
        Linear = Line,
        Arc,
        ARC = Arc
    }
}
