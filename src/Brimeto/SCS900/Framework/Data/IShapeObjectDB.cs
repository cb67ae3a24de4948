/*
 * Declares the queries a map makes of the job: points and polylines, all of them or those within
 * extents, polylines near a location, the design surfaces, the working alignment, the job extents
 * and the stakeout points of each design point. It also keeps a cache of design elevations per
 * point that callers read, set, count and refresh.
 */
using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The job database the map draws and queries.
    /// </summary>
    public interface IShapeObjectDB
    {
        IEnumerable<IGCPoint> GetAllPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetControlPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetPoints(NLExtents extents);
        IEnumerable<IGCPoint> GetStakeoutPoints(NLExtents extents);
        IEnumerable<IGCPolyline> GetPolylines();
        IEnumerable<IGCPolyline> GetPolylines(NLExtents extents);
        /// <summary>
        /// Selects polylines within dSearchRadius of x, y, narrowed by the dwFilter bits.
        /// </summary>
        IEnumerable<IGCPolyline> SelectPolylines(double x, double y, double dSearchRadius, uint dwFilter);
        /// <summary>
        /// Reports whether an elevation was found for the point and passes it back through
        /// elevation.
        /// </summary>
        bool GetDesignElevation(IGCPoint point, ref double elevation);
        void SetDesignElevation(IGCPoint point, double elevation);
        int GetDesignElevationCacheCount();
        void UpdateDesignElevations();
        IDesignSurface GetDesignSurface();
        IDesignSurface GetSecondDesignSurface();
        IGCAlignment GetWorkingAlignment();
        NLExtents GetExtent();
        NLExtents GetExtentWithoutCheckPoints();
        NLExtents GetFullExtent();
        IGCPoint GetLastStakeoutPointForDesignPoint(IGCPoint point);
        int GetStakeoutPointCountForDesignPoint(IGCPoint point);
        IEnumerable<IGCPoint> GetStakeoutPointsForDesignPoint(IGCPoint point);
        int GetResourceLockId();
        bool IsChangingPoint(IGCPoint point);
    }
}
