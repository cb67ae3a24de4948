using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    public interface IGCComboBoxControl : IGCUIControl
    {
        void AddItem(object item);
        NLSmartString LabelText { set; }
        int SelectedIndex { get; set; }
        object SelectedItem { get; set; }
        UIControlWidthType WidthType { set; }
    }
}
