using System;
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class CoverageMapManager : IGCCoverageMapManager
    {
        public CoverageMapManager(IApplication application, IDesignSurface surface, IDesignSurface secondSurface, IShapeObjectDB shapeObjectDB)
        {
            throw new NotImplementedException(); // GEN
        }
        public NLExtents GetABSurfaceExtents()
        {
            throw new NotImplementedException(); // GEN
        }
        public List<IGCPoint> GetPoints(NLExtents extents, int width, int height, double gridSize)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool VerifyGridSize(double gridSize, out double recommendGridSizeInMeter)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
