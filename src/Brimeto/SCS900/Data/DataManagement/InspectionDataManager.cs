using System;
using System.Collections.Generic;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class InspectionDataManager
    {
        public IEnumerable<IGCPolyline> RunPolylines { get { throw new NotImplementedException(); } } // GEN
        public IEnumerable<IGCPolyline> GetRunInspectionSegmentPolylines(IGCPolyline polyline)
        {
            throw new NotImplementedException(); // GEN
        }
        public IEnumerable<SyncDataPoint> GetRunInspectionPipePoints(IGCPolyline polyline)
        {
            throw new NotImplementedException(); // GEN
        }
        public IEnumerable<SyncDataPoint> GetRunInspectionNodePoints(IGCPolyline polyline)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool GetDesignPointResultId(IGCPoint point, out Guid resultId)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool GetDesignPointSyncId(IGCPoint point, out Guid syncId)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
