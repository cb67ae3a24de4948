/*
 * Read-only style and geometry of an arc object: colour, dash, width, selection, the Left flag and
 * a radius location.
 */
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// An arc map object.
    /// </summary>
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
