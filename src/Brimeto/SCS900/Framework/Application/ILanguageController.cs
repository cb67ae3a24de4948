using System;

namespace Brimeto.SCS900.Framework.Application
{
    public interface ILanguageController
    {
        event EventHandler<ILanguageChangedArgs> ActiveDisplayLanguageChangedPass1;
    }
}
