/*
 * Declares a map view's drawing control: attach it to a window control of a given size, redraw,
 * cancel, check whether it is drawing and turn rotation on or off.
 */
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A map view.
    /// </summary>
    public interface IGCMap
    {
        void CancelDrawing();
        void Redraw();
        void SetWindowControl(IGCUIControl mapControl, int width, int height);
        bool IsDrawing();
        void SetRotation(bool bRotation);
        bool EnableDrawCheckObjects { get; }
        bool EnableDrawInspectionAlignment { get; }
    }
}
