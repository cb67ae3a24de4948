using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IContourGenerator
    {
        void GenerateSurfaceInPlanView(List<IMapPolyLine> polyLineList);
    }
}
