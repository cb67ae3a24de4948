/*
 * A check box group addressed by item index, which AddCheckBox returns; AttachControls ties
 * controls to an index, and ItemClick reports the index clicked.
 */
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A group of check boxes.
    /// </summary>
    public interface IGCCheckBoxGroupControl : IGCUIControl
    {
        int AddCheckBox(NLSmartString label);
        int AddCheckBox(NLSmartString label, int width);
        void AttachControls(int index, params IGCUIControl[] controls);
        bool IsChecked(int index);
        void SetChecked(int index, bool isChecked);
        void SetLastChecked(bool isChecked);
        event ItemClickHandler ItemClick;
    }
}
