/*
 * Only the read-only drawing style of a line object (colour, dash style, arrows, width and
 * selection); it carries no end locations.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A line map object.
    /// </summary>
    public interface IMapLine
    {
        Color Color { get; }
        DashStyle DashStyle { get; }
        bool DrawArrowsFlag { get; }
        int LineWidth { get; }
        bool SelectFlag { get; }
    }
}
