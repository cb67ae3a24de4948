using System;
using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The one way the workflows show a message box.
    /// </summary>
    internal static class WorkflowMessageBox
    {
        /// <summary>Shows a text with buttons and an icon and gives the button pressed; tests replace it.</summary>
        internal static Func<string, MessageBoxButtons, MessageBoxIcon, DialogResult> Show = ShowOnScreen;

        private static DialogResult ShowOnScreen(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, Application.ProductName, buttons, icon);
        }
    }
}
