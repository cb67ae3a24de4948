namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Takes the input of a map overlay.
    /// </summary>
    public interface IGCMapInputHandler
    {

    }
}
