/*
 * A text label whose text, border and colour can only be set, not read.
 */
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A text label.
    /// </summary>
    public interface IGCStaticTextControl : IGCUIControl
    {
        NLSmartString StaticText { set; }
        bool HasBorder { set; }
        Color TextColor { set; }
    }
}
