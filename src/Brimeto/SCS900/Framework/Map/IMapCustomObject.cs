using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapCustomObject
    {
        void Draw(Graphics g, IGCMapTransformer transformer, Rectangle rect);
    }
}
