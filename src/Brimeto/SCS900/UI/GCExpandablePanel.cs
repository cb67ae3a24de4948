using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The panel of a task: its controls one under the other, scrolled when they do not fit.
    /// </summary>
    internal sealed class GCExpandablePanel : FlowLayoutPanel, IGCExpandablePanel
    {
        private bool m_bTall;

        internal GCExpandablePanel()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
        }

        public void AddControl(IGCUIControl control)
        {
            Controls.Add((Control)control);
        }

        /// <summary>A tall panel makes the dialog taller.</summary>
        public bool IsTallPanel
        {
            set { m_bTall = value; }
        }

        internal bool IsTall
        {
            get { return m_bTall; }
        }
    }
}
