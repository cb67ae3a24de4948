using Brimeto.SCS900.Data.DataManagement;

namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCUtilityNodePoint
    {
        SupportedUtilityNodeType NodeType { get; }
    }
}
