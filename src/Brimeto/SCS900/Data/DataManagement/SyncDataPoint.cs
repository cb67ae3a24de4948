using System;
using System.Drawing;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class SyncDataPoint
    {
        public IGCPoint DesignPoint { get { throw new NotImplementedException(); } } // GEN
        public jobInspectionResultType InspectionResultType { get { throw new NotImplementedException(); } } // GEN
        public SyncPointInfo Point { get { throw new NotImplementedException(); } } // GEN
        public Guid ResultId { get { throw new NotImplementedException(); } } // GEN
        public Guid SyncId { get { throw new NotImplementedException(); } } // GEN
    }
}
