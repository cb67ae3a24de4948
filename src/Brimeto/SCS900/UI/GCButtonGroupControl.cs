/*
 * Lays out auto-sized buttons in one row, with the width taken from GCUIFactory.ControlWidth and a
 * fixed height of 34. AddButton returns the button's position among the panel's controls, and
 * ChangeButtonText takes that position back to retitle the same button.
 */
using System;
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Buttons in a row.
    /// </summary>
    internal sealed class GCButtonGroupControl : FlowLayoutPanel, IGCButtonGroupControl
    {
        internal GCButtonGroupControl()
        {
            Width = GCUIFactory.ControlWidth;
            Height = 34;
        }

        /// <summary>Adds a button calling handler when clicked; gives its index.</summary>
        public int AddButton(NLSmartString text, EventHandler handler)
        {
            Button button = new Button();
            button.AutoSize = true;
            button.Text = text.ToString();
            button.Click += handler;
            Controls.Add(button);
            // The index is the last position in Controls; the third button added gets 2, which
            // holds while buttons are the only controls added.
            return Controls.Count - 1;
        }

        public void ChangeButtonText(int index, NLSmartString text)
        {
            Controls[index].Text = text.ToString();
        }
    }
}
