namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A drawing operation of the detail mode view.
    /// </summary>
    public interface IGCDetailModeDrawOperation
    {

    }
}
