namespace Brimeto.SCS900.Framework.Application
{
    public interface IApplication
    {
        ILanguageController LanguageController { get; }
    }
}
