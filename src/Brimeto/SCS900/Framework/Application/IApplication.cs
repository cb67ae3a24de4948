namespace Brimeto.SCS900.Framework.Application
{
    /// <summary>
    /// The program the map runs in.
    /// </summary>
    public interface IApplication
    {
        ILanguageController LanguageController { get; }
    }
}
