using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A control showing a bitmap.
    /// </summary>
    public interface IGCBitmapControl : IGCUIControl
    {
        void SetBitmap(NLSmartBitmap bitmap, bool stretch, string name);
        NLSmartBitmap SmartBitmap { get; }
    }
}
