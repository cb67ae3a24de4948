using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A labelled text box.
    /// </summary>
    public interface IGCEditableTextControl : IGCUIControl
    {
        NLSmartString LabelText { set; }
        NLSmartString ValueText { get; set; }
        UIControlWidthType ValueWidthType { set; }
    }
}
