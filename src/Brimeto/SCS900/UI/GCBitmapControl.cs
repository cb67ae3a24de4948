/*
 * A picture box showing the bitmap of an NLSmartBitmap, stretched or at its own size, which keeps
 * that smart bitmap so SmartBitmap returns whatever SetBitmap last received.
 */
using System.Windows.Forms;
using Brimeto.Notelib;

namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// A picture.
    /// </summary>
    internal sealed class GCBitmapControl : PictureBox, IGCBitmapControl
    {
        /// <summary>
        /// Null until SetBitmap is first called.
        /// </summary>
        private NLSmartBitmap m_bitmap;

        /// <summary>Shows bitmap, stretched to the control's size when stretch.</summary>
        public void SetBitmap(NLSmartBitmap bitmap, bool stretch, string name)
        {
            m_bitmap = bitmap;
            Image = bitmap.Bitmap;
            // Normal draws the image unscaled from the top-left corner, clipping what does not
            // fit.
            SizeMode = stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal;
            Name = name;
        }

        public NLSmartBitmap SmartBitmap
        {
            get { return m_bitmap; }
        }
    }
}
