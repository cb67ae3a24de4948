using System.Drawing;

namespace Brimeto.SCS900.UI
{
    public interface IGCUIControl
    {
        Rectangle ClientRectangle { get; }
        void Invalidate(Rectangle rect);
        Size Size { get; set; }
    }
}
