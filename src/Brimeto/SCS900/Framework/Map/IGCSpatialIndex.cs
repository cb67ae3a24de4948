using System.Collections.Generic;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An index of the job shapes by location.
    /// </summary>
    public interface IGCSpatialIndex
    {
        NLExtents Extent { get; }
        IEnumerable<IGCPolyline> FindLines(NLExtents extent);
        IEnumerable<IGCPoint> FindPoints(NLExtents extent);
    }
}
