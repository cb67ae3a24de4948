/*
 * Answers every pipe inspection query with nothing: the run polylines and each per-run segment,
 * pipe-point and node-point query give empty sequences whatever polyline is passed, and both point
 * id lookups fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The pipe inspection data of the job. A job file has none: no runs, no inspected points.
    /// </summary>
    public class InspectionDataManager
    {
        public IEnumerable<IGCPolyline> RunPolylines
        {
            get { return Enumerable.Empty<IGCPolyline>(); }
        }

        public IEnumerable<IGCPolyline> GetRunInspectionSegmentPolylines(IGCPolyline polyline)
        {
            return Enumerable.Empty<IGCPolyline>();
        }

        public IEnumerable<SyncDataPoint> GetRunInspectionPipePoints(IGCPolyline polyline)
        {
            return Enumerable.Empty<SyncDataPoint>();
        }

        public IEnumerable<SyncDataPoint> GetRunInspectionNodePoints(IGCPolyline polyline)
        {
            return Enumerable.Empty<SyncDataPoint>();
        }

        /// <summary>
        /// Always false with Guid.Empty as the out value, so a caller must test the result before
        /// it uses the id.
        /// </summary>
        public bool GetDesignPointResultId(IGCPoint point, out Guid resultId)
        {
            resultId = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Works like the result id lookup: it returns false and leaves the sync id empty.
        /// </summary>
        public bool GetDesignPointSyncId(IGCPoint point, out Guid syncId)
        {
            syncId = Guid.Empty;
            return false;
        }
    }
}
