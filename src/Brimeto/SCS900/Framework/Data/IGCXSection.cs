using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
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
