namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The buttons and look of a message box.
    /// </summary>
    public enum MessageBoxType
    {
        OkCancelSpecialCaution
    }
}
