using System.Collections.Generic;
using Brimeto.SCS900.BlueBerryTask;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapTemporaryDB
    {
        IEnumerable<IMapObject> GetTempObjects();
        void SetDrawTask(IBlueBerryTask task);
    }
}
