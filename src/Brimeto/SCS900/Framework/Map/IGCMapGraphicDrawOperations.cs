namespace Brimeto.SCS900.Framework.Map
{
    public interface IGCMapGraphicDrawOperations
    {
        void Draw(IGCMapGraphicDrawer drawer);
        IGCMapInputHandler InputHandler { get; }
    }
}
