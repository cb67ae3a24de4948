using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A cross-section: the lines across an alignment at a station.
    /// </summary>
    public interface IGCXSection
    {
        IEnumerable<IGCPolyline> GetBasePolylines(uint filter);
        NLExtents GetBaseXSectionExtent();
        NLLocation GetCenterLineLocation();
        NLExtents GetFullXSectionExtents();
        IEnumerable<IGCPolyline> GetPolylines(uint filter);
        IGCXSectionPlane XSectionPlane { get; }
    }
}
