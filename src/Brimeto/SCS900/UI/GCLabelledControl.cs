/*
 * Lays out a label and a value control side by side in a 28-pixel row as wide as a panel control;
 * subclasses pass in the value control and pick its width through SetWidthType, and each layout
 * pins the value to the right edge.
 */
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A label on the left and a value control on the right.
    /// </summary>
    internal abstract class GCLabelledControl : Panel
    {
        private readonly Label m_label = new Label();
        private readonly Control m_value;

        protected GCLabelledControl(Control value)
        {
            m_value = value;
            Width = GCUIFactory.ControlWidth;
            Height = 28;
            m_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            Controls.Add(m_label);
            Controls.Add(m_value);
            SetWidthType(UIControlWidthType.Wider);
        }

        public NLSmartString LabelText
        {
            set { m_label.Text = value == null ? string.Empty : value.ToString(); }
        }

        protected void SetWidthType(UIControlWidthType widthType)
        {
            m_value.Width = widthType == UIControlWidthType.Narrow ? 100 : 180;
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            m_value.Location = new System.Drawing.Point(Width - m_value.Width - 4, 2);
            // The label gets whatever is left: with width 400 and a 180-pixel value, the value
            // starts at x 216 and the label is 212 wide.
            m_label.SetBounds(0, 2, m_value.Left - 4, 24);
        }
    }
}
