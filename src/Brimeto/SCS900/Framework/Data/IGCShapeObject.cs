namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A shape of the job database.
    /// </summary>
    public interface IGCShapeObject
    {
        object this[PointAttributes attribute] { get; }
        IGCLayer GetLayer();
        bool IsVisible();
    }
}
