/*
 * Declares what an alignment-based map can be told to do: stop drawing, build or clear the surface
 * view, set or cancel a coverage map, rotate about a point, and hold and show cross-section lines
 * under an alignment id.
 */
using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A map of an alignment: the plan and flattened views.
    /// </summary>
    public interface IGCAlignmentBasedMap
    {
        void CancelDrawing();
        void CancelCoverageMap();
        void ClearSurfaceInView();
        void GenerateSurfaceInView();
        IGCMapTransformer GetFullExtentTransformer();
        void ResetDxfExtents();
        void Rotate(double dAngle, NLLocation locCenter, bool bChangedToRotate);
        void SetAlignmentCrossSectionLines(string id, List<SCS900Polyline> listOfCrossSectionLines);
        void SetCoverageMap(IGCCoverageMapParameters coverageMap);
        /// <summary>
        /// Sets coverage from a type and cell size instead of a parameter object.
        /// </summary>
        void SetCoverageMap(eCoverageType eCoverageType, double dCoverageSize, bool bRecomputeCoverageMap);
        bool ShowCrossSectionLines { set; }
    }
}
