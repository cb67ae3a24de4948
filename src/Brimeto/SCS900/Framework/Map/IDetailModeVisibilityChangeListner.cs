namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Is told when the detail mode view is shown or hidden.
    /// </summary>
    public interface IDetailModeVisibilityChangeListner
    {

    }
}
