using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCPoint : IGCShapeObject, INLPointLocation
    {
        bool IsControlPoint();
        bool IsStakeoutPoint();
        object OwnerDocument { get; }
    }
}
