namespace Brimeto.Notelib
{
    /// <summary>
    /// An object that shows itself as a smart string, e.g. an item of a list control.
    /// </summary>
    public interface INLFormattableSmartString
    {
        NLSmartString ToSmartString();
    }
}
