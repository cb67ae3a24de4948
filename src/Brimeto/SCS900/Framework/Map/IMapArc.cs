using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public interface IMapArc
    {
        Color Color { get; }
        bool DrawWithDash { get; }
        bool Left { get; }
        int LineWidth { get; }
        NLLocation RadiusLocation { get; }
        bool SelectFlag { get; }
    }
}
