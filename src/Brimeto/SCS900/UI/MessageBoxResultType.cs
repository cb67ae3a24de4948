namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The button that closed a message box.
    /// </summary>
    public enum MessageBoxResultType
    {
        Ok,
        Cancel
    }
}
