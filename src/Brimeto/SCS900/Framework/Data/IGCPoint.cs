using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A point of the job.
    /// </summary>
    public interface IGCPoint : IGCShapeObject, INLPointLocation
    {
        bool IsControlPoint();
        bool IsStakeoutPoint();
        object OwnerDocument { get; }
    }
}
