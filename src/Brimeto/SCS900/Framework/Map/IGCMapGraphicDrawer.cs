using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The surface and transformer map overlays draw with.
    /// </summary>
    public interface IGCMapGraphicDrawer
    {
        Graphics GetDrawingSurface();
        IGCMapTransformer GetTransformer();
        void RemoveTemporaryDrawingOperations();
    }
}
