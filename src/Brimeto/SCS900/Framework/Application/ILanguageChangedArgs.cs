namespace Brimeto.SCS900.Framework.Application
{
    public interface ILanguageChangedArgs
    {

    }
}
