using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    public interface IGCBitmapControl : IGCUIControl
    {
        void SetBitmap(NLSmartBitmap bitmap, bool stretch, string name);
        NLSmartBitmap SmartBitmap { get; }
    }
}
