using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapInfiniteLine
    {
        double Azimuth { get; }
        Color Color { get; }
        int LineWidth { get; }
        bool SelectFlag { get; }
        NLLocation StartLocation { get; }
    }
}
