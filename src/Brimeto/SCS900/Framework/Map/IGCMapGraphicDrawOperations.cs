namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An overlay drawn on top of a map.
    /// </summary>
    public interface IGCMapGraphicDrawOperations
    {
        void Draw(IGCMapGraphicDrawer drawer);
        IGCMapInputHandler InputHandler { get; }
    }
}
