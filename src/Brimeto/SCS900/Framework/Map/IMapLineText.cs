using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A line map object labelled along its length.
    /// </summary>
    public interface IMapLineText
    {
        Color Color { get; }
        bool DrawArrowsFlag { get; }
        int LineWidth { get; }
        string Name { get; }
        bool SelectFlag { get; }
        Color TextColor { get; }
        bool TextOverLineFlag { get; }
    }
}
