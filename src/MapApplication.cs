using System;
using Brimeto.SCS900.Framework.Application;

/// <summary>
/// The program as the map sees it (GCMapManager.Initialize, GCDocumentManager.Application). It
/// shows one language, so the language never changes.
/// </summary>
public class MapApplication : IApplication, ILanguageController
{
    public ILanguageController LanguageController
    {
        get { return this; }
    }

    /// <summary>Never raised: the display language does not change.</summary>
    public event EventHandler<ILanguageChangedArgs> ActiveDisplayLanguageChangedPass1
    {
        add { }
        remove { }
    }
}
