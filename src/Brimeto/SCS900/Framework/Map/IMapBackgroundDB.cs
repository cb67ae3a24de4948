using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapBackgroundDB
    {
        IEnumerable<IMapObject> GetBackgroundObjects();
    }
}
