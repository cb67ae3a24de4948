/*
 * Declares what a coverage map needs: the design surfaces' extent, grid points inside an extent,
 * and a check of the grid size.
 */
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Computes coverage grids between the design surfaces.
    /// </summary>
    public interface IGCCoverageMapManager
    {
        NLExtents GetABSurfaceExtents();
        List<IGCPoint> GetPoints(NLExtents extents, int width, int height, double gridSize);
        /// <summary>
        /// Gives back a recommended grid size through its out parameter along with the check
        /// result.
        /// </summary>
        bool VerifyGridSize(double gridSize, out double recommendGridSizeInMeter);
    }
}
