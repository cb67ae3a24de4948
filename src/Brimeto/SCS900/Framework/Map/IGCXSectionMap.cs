namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The cross-section view.
    /// </summary>
    public interface IGCXSectionMap
    {

    }
}
