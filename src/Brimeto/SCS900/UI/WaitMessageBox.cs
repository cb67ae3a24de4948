using System;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The box that shows what a command is doing while it runs. It opens with the first text.
    /// Its Cancel button shows the command's state only: the command runs on the UI thread, so
    /// no click reaches the box before it has finished.
    /// </summary>
    internal sealed class WaitMessageBox : IDisposable
    {
        private readonly IWin32Window m_owner;
        private Form m_form;
        private Label m_label;
        private Button m_cancel;

        internal WaitMessageBox(IWin32Window owner)
        {
            m_owner = owner;
        }

        internal void ShowText(string text, bool showCancel, bool cancelEnabled)
        {
            if (m_form == null)
            {
                m_form = new Form();
                m_form.FormBorderStyle = FormBorderStyle.FixedDialog;
                m_form.ControlBox = false;
                m_form.ShowInTaskbar = false;
                m_form.StartPosition = FormStartPosition.CenterParent;
                m_form.ClientSize = new Size(320, 90);
                m_label = new Label();
                m_label.SetBounds(10, 10, 300, 40);
                m_cancel = new Button();
                m_cancel.Text = "Cancel";
                m_cancel.Location = new Point(235, 58);
                m_form.Controls.Add(m_label);
                m_form.Controls.Add(m_cancel);
                m_form.Show(m_owner);
            }
            m_label.Text = text;
            m_cancel.Visible = showCancel;
            m_cancel.Enabled = cancelEnabled;
            m_form.Refresh();
        }

        public void Dispose()
        {
            if (m_form != null)
            {
                m_form.Dispose();
            }
        }
    }
}
