using System;
using System.Drawing;
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// Makes the controls of the workflow panels from plain WinForms controls.
    /// </summary>
    internal sealed class GCUIFactory : IGCUIFactory
    {
        /// <summary>Width of a control in a panel, in pixels.</summary>
        internal const int ControlWidth = 400;

        public IGCBitmapControl CreateBitmapControl()
        {
            return new GCBitmapControl();
        }

        public IGCButtonGroupControl CreateButtonGroupControl()
        {
            return new GCButtonGroupControl();
        }

        public IGCCheckBoxGroupControl CreateCheckBoxGroupControl()
        {
            return new GCCheckBoxGroupControl(100);
        }

        /// <summary>A check box group whose items take itemWidth percent of its width.</summary>
        public IGCCheckBoxGroupControl CreateCheckBoxGroupControl(int itemWidth)
        {
            return new GCCheckBoxGroupControl(itemWidth);
        }

        public IGCComboBoxControl CreateComboBoxControl()
        {
            return new GCComboBoxControl();
        }

        public IGCEditableTextControl CreateEditableTextControl(bool editable)
        {
            return new GCEditableTextControl(editable);
        }

        public IGCRadioButtonGroupControl CreateRadioButtonGroupControl()
        {
            return new GCRadioButtonGroupControl();
        }

        public IGCStaticTextControl CreateStaticTextControl()
        {
            return new GCStaticTextControl();
        }

        /// <summary>A grey line across a panel.</summary>
        public NLSmartBitmap GetWorkflowDividerImage()
        {
            Bitmap bitmap = new Bitmap(ControlWidth, 9);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(SystemColors.Control);
                g.DrawLine(Pens.Gray, 0, 4, ControlWidth - 1, 4);
            }
            return new NLSmartBitmap(bitmap);
        }

        public bool IsPortrait
        {
            get { return Screen.PrimaryScreen.Bounds.Height > Screen.PrimaryScreen.Bounds.Width; }
        }

        /// <summary>The text of an item of a list: its smart string, else ToString().</summary>
        internal static string TextOf(object item)
        {
            INLFormattableSmartString formattable = item as INLFormattableSmartString;
            return formattable != null ? formattable.ToSmartString().ToString() : Convert.ToString(item);
        }
    }
}
