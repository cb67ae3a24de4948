namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A group of radio buttons.
    /// </summary>
    public interface IGCRadioButtonGroupControl : IGCUIControl
    {
        void AddRadioButton(object item);
        void AttachControls(int index, params IGCUIControl[] controls);
        object SelectedItem { get; set; }
    }
}
