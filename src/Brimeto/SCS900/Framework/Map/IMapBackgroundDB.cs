using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The objects of the background files.
    /// </summary>
    public interface IMapBackgroundDB
    {
        IEnumerable<IMapObject> GetBackgroundObjects();
    }
}
