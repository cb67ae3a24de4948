using System.Collections.Generic;
using Brimeto.SCS900.BlueBerryTask;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The temporary objects a map draws over its layers.
    /// </summary>
    public interface IMapTemporaryDB
    {
        IEnumerable<IMapObject> GetTempObjects();
        void SetDrawTask(IBlueBerryTask task);
    }
}
