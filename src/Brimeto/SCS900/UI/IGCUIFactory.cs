/*
 * Creates each kind of panel control behind an interface, so callers see only the interfaces; it
 * also supplies the divider image and whether the screen is taller than wide.
 */
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Makes the controls of the workflow panels.
    /// </summary>
    public interface IGCUIFactory
    {
        IGCBitmapControl CreateBitmapControl();
        IGCButtonGroupControl CreateButtonGroupControl();
        IGCCheckBoxGroupControl CreateCheckBoxGroupControl();
        IGCCheckBoxGroupControl CreateCheckBoxGroupControl(int itemWidth);
        IGCComboBoxControl CreateComboBoxControl();
        IGCEditableTextControl CreateEditableTextControl(bool editable);
        IGCRadioButtonGroupControl CreateRadioButtonGroupControl();
        IGCStaticTextControl CreateStaticTextControl();
        NLSmartBitmap GetWorkflowDividerImage();
        bool IsPortrait { get; }
    }
}
