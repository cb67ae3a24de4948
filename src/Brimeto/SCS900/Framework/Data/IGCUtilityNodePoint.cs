using Brimeto.SCS900.Data.DataManagement;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A utility node (manhole, fitting...) of the job.
    /// </summary>
    public interface IGCUtilityNodePoint
    {
        SupportedUtilityNodeType NodeType { get; }
    }
}
