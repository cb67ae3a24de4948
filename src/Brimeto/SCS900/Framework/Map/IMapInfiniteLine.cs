using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A ray map object from a start location along an azimuth.
    /// </summary>
    public interface IMapInfiniteLine
    {
        double Azimuth { get; }
        Color Color { get; }
        int LineWidth { get; }
        bool SelectFlag { get; }
        NLLocation StartLocation { get; }
    }
}
