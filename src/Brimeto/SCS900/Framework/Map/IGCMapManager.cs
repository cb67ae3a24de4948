namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Holds the program's maps.
    /// </summary>
    public interface IGCMapManager
    {

    }
}
