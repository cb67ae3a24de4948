using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IGCMapGraphicDrawer
    {
        Graphics GetDrawingSurface();
        IGCMapTransformer GetTransformer();
        void RemoveTemporaryDrawingOperations();
    }
}
