using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    public interface IGCEditableTextControl : IGCUIControl
    {
        NLSmartString LabelText { set; }
        NLSmartString ValueText { get; set; }
        UIControlWidthType ValueWidthType { set; }
    }
}
