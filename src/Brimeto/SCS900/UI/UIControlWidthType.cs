namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// How wide the value part of a control is.
    /// </summary>
    public enum UIControlWidthType
    {
        Narrow,
        Wider
    }
}
