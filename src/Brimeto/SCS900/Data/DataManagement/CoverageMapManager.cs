using System;
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Application;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The coverage map between two surfaces: the design surface (A) and the second surface (B).
    /// A grid point's elevation is the cut/fill of B against A (B less A, as NLMath.ComputeCutFill
    /// gives it for a measured point against the design).
    /// </summary>
    public class CoverageMapManager : IGCCoverageMapManager
    {
        /// <summary>The largest grid the coverage map computes.</summary>
        private const double MaxGridCells = 600000;

        /// <summary>The border the coverage map adds on each side, as a part of the width and height.</summary>
        private const double GridBorder = 0.25;

        /// <summary>A recommended grid size is a multiple of this.</summary>
        private const double GridSizeStep = 0.01;

        private readonly IDesignSurface m_surface;
        private readonly IDesignSurface m_secondSurface;

        public CoverageMapManager(IApplication application, IDesignSurface surface, IDesignSurface secondSurface, IShapeObjectDB shapeObjectDB)
        {
            m_surface = surface;
            m_secondSurface = secondSurface;
        }

        /// <summary>Where both surfaces are: the overlap of their extents; empty unless both are loaded.</summary>
        public NLExtents GetABSurfaceExtents()
        {
            DesignSurface a = m_surface as DesignSurface;
            DesignSurface b = m_secondSurface as DesignSurface;
            NLExtents extents = new NLExtents();
            if (a == null || b == null || !a.IsLoaded() || !b.IsLoaded())
                return extents;
            extents = a.GetExtents();
            extents.Intersect(b.GetExtents());
            return extents;
        }

        /// <summary>
        /// A point at the centre of each cell of the grid (width columns from the left, height
        /// rows from the top, cells gridSize wide on whole multiples of it, as the coverage map
        /// draws them) where both surfaces have a grade; its elevation is the cut/fill between them.
        /// </summary>
        public List<IGCPoint> GetPoints(NLExtents extents, int width, int height, double gridSize)
        {
            List<IGCPoint> points = new List<IGCPoint>();
            double left = Math.Floor(extents.Left / gridSize) * gridSize;
            double top = Math.Ceiling(extents.Top / gridSize) * gridSize;
            for (int column = 0; column < width; column++)
            {
                for (int row = 0; row < height; row++)
                {
                    NLLocation location = new NLLocation(left + (column + 0.5) * gridSize, top - (row + 0.5) * gridSize);
                    double a = NLConstants.MissingValue;
                    double b = NLConstants.MissingValue;
                    if (!m_surface.GetGradeFromSurface(location, ref a) || !m_secondSurface.GetGradeFromSurface(location, ref b))
                        continue;
                    location.z = NLMath.ComputeCutFill(a, b);
                    points.Add(new JobPoint(null, null, location, jobPointRecType.JD_PT_NONE, jobDataGroup.Invalid, null, null));
                }
            }
            return points;
        }

        /// <summary>
        /// False when the grid over both surfaces (with the coverage map's border) would have more
        /// cells than the coverage map computes; recommendGridSizeInMeter is then the smallest
        /// grid size, in GridSizeStep steps, that keeps it within, else the given size.
        /// </summary>
        public bool VerifyGridSize(double gridSize, out double recommendGridSizeInMeter)
        {
            recommendGridSizeInMeter = gridSize;
            NLExtents extents = GetABSurfaceExtents();
            if (extents.IsEmpty())
                return true;
            extents.AdjustBorder(GridBorder);
            if (gridSize > 0 && CellCount(extents, gridSize) <= MaxGridCells)
                return true;

            double size = Math.Ceiling(Math.Sqrt(extents.Width * extents.Height / MaxGridCells) / GridSizeStep) * GridSizeStep;
            size = Math.Max(size, GridSizeStep);
            while (CellCount(extents, size) > MaxGridCells)
                size += GridSizeStep;
            recommendGridSizeInMeter = size;
            return false;
        }

        /// <summary>The cells of the grid as the coverage map counts them.</summary>
        private static double CellCount(NLExtents extents, double gridSize)
        {
            return ((int)(extents.Width / gridSize) + 1) * (double)((int)(extents.Height / gridSize) + 1);
        }
    }
}
