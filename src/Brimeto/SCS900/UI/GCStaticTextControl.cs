/*
 * A label that sizes itself to its text but grows no wider than a panel control, so long text
 * wraps onto more lines; the setters map a smart string, a border flag and a colour onto the
 * label.
 */
using System.Drawing;
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A text, wrapped to the width of a panel.
    /// </summary>
    internal sealed class GCStaticTextControl : Label, IGCStaticTextControl
    {
        internal GCStaticTextControl()
        {
            AutoSize = true;
            MaximumSize = new Size(GCUIFactory.ControlWidth, 0);
        }

        public NLSmartString StaticText
        {
            set { Text = value == null ? string.Empty : value.ToString(); }
        }

        public bool HasBorder
        {
            set { BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None; }
        }

        public Color TextColor
        {
            set { ForeColor = value; }
        }
    }
}
