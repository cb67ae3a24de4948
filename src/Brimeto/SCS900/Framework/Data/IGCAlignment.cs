using System.Collections.Generic;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// An alignment of the job, with its cross-section lines.
    /// </summary>
    public interface IGCAlignment
    {
        bool IsXSectionDefined { get; }
        string Name { get; }
        bool ShouldShowRoadXSections { set; }
        IGCAlignment OffsetPolyline { get; }
        List<SCS900Polyline> GetXSectionLines();
    }
}
