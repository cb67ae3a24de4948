namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A straight segment of a map polyline.
    /// </summary>
    public interface IMapLineSegment : IMapSegment
    {

    }
}
