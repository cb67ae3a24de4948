using System;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// An inspected point of a pipe run: the design point, the result of its inspection and the
    /// ids that tie them.
    /// </summary>
    public class SyncDataPoint
    {
        public IGCPoint DesignPoint { get; }
        public jobInspectionResultType InspectionResultType { get; }
        public SyncPointInfo Point { get; }
        public Guid ResultId { get; }
        public Guid SyncId { get; }
    }
}
