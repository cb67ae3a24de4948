using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// A text map object.
    /// </summary>
    public interface IMapText
    {
        Point Offset { get; }
        string Text { get; }
        Color TextColor { get; }
        NLLocation TextLocation { get; }
    }
}
