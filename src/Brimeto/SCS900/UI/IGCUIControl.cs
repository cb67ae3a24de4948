using System.Drawing;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A control of the user interface.
    /// </summary>
    public interface IGCUIControl
    {
        Rectangle ClientRectangle { get; }
        void Invalidate(Rectangle rect);
        Size Size { get; set; }
    }
}
