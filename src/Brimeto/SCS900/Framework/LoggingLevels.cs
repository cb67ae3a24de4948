namespace Brimeto.SCS900.Framework
{
    /// <summary>
    /// How serious a logged message is.
    /// </summary>
    public enum LoggingLevels
    {
        kError
    }
}
