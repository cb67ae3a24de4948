/*
 * A labelled text box: the internal constructor builds a TextBox, passes it through the private
 * constructor to the labelled base for layout, then sets it read-only unless editable; ValueText
 * converts between smart strings and the box's text.
 */
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A labelled text box.
    /// </summary>
    internal sealed class GCEditableTextControl : GCLabelledControl, IGCEditableTextControl
    {
        private readonly TextBox m_textBox;

        internal GCEditableTextControl(bool editable)
            : this(new TextBox())
        {
            m_textBox.ReadOnly = !editable;
        }

        private GCEditableTextControl(TextBox textBox)
            : base(textBox)
        {
            m_textBox = textBox;
        }

        public NLSmartString ValueText
        {
            get { return NLSmartString.FromFixedText(m_textBox.Text); }
            // A null value clears the box.
            set { m_textBox.Text = value == null ? string.Empty : value.ToString(); }
        }

        public UIControlWidthType ValueWidthType
        {
            set { SetWidthType(value); }
        }
    }
}
