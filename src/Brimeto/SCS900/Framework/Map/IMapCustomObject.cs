using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A map object that draws itself.
    /// </summary>
    public interface IMapCustomObject
    {
        void Draw(Graphics g, IGCMapTransformer transformer, Rectangle rect);
    }
}
