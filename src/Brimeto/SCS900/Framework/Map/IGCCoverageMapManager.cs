using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IGCCoverageMapManager
    {
        NLExtents GetABSurfaceExtents();
        List<IGCPoint> GetPoints(NLExtents extents, int width, int height, double gridSize);
        bool VerifyGridSize(double gridSize, out double recommendGridSizeInMeter);
    }
}
