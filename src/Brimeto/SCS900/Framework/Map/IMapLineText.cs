using System.Drawing;

namespace Brimeto.SCS900.Framework.Map
{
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
