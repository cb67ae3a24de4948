namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCShapeObject
    {
        object this[PointAttributes attribute] { get; }
        IGCLayer GetLayer();
        bool IsVisible();
    }
}
