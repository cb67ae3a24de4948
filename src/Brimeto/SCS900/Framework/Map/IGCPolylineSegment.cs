namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A segment of a job line, with its line.
    /// </summary>
    public interface IGCPolylineSegment
    {

    }
}
