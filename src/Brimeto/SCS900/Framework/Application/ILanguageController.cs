using System;

namespace Brimeto.SCS900.Framework.Application
{
    /// <summary>
    /// Raises the events of a change of the display language.
    /// </summary>
    public interface ILanguageController
    {
        event EventHandler<ILanguageChangedArgs> ActiveDisplayLanguageChangedPass1;
    }
}
