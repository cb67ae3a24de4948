/*
 * Read-only look of a point object: location, name, bitmap or icon, colour, fill, normal and
 * selected widths, and selection and always-draw flags.
 */
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A point map object.
    /// </summary>
    public interface IMapPoint
    {
        bool AlwaysDrawFlag { get; }
        Bitmap Bitmap { get; }
        Color Color { get; }
        Icon Icon { get; }
        bool IsFilled { get; }
        NLLocation Location { get; }
        string Name { get; }
        int PointWidth { get; }
        bool SelectFlag { get; }
        int SelectedWidth { get; }
    }
}
