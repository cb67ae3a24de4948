using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Makes the contour lines of a surface.
    /// </summary>
    public interface IContourGenerator
    {
        void GenerateSurfaceInPlanView(List<IMapPolyLine> polyLineList);
    }
}
