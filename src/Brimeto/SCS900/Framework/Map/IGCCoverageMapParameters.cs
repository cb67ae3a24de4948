using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A computed coverage grid: its extent, cell size and elevation range.
    /// </summary>
    public interface IGCCoverageMapParameters
    {
        NLExtents Extents { get; }
        double Size { get; }
        int Width { get; }
        int Height { get; }
        double HighElevation { get; }
        double LowElevation { get; }
        eCoverageType CoverageType { get; }
    }
}
