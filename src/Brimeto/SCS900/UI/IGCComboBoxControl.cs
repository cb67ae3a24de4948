/*
 * A labelled drop-down whose selection can be read or set either by index or by the item itself.
 */
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A labelled drop-down list.
    /// </summary>
    public interface IGCComboBoxControl : IGCUIControl
    {
        void AddItem(object item);
        NLSmartString LabelText { set; }
        int SelectedIndex { get; set; }
        object SelectedItem { get; set; }
        UIControlWidthType WidthType { set; }
    }
}
