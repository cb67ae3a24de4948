namespace Brimeto.SCS900.Framework.Application
{
    /// <summary>
    /// Tells that the display language changed.
    /// </summary>
    public interface ILanguageChangedArgs
    {

    }
}
