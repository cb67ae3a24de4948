using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Data
{
    public interface IGCAlignment
    {
        bool IsXSectionDefined { get; }
        string Name { get; }
        bool ShouldShowRoadXSections { set; }
        IGCAlignment OffsetPolyline { get; }
        List<SCS900Polyline> GetXSectionLines();
    }
}
