using System.Drawing;

namespace Brimeto.Notelib
{
    /// <summary>
    /// A bitmap shown in the user interface or on the map.
    /// </summary>
    public class NLSmartBitmap
    {
        private readonly Bitmap m_bitmap;

        public NLSmartBitmap(Bitmap bitmap)
        {
            m_bitmap = bitmap;
        }

        public Bitmap Bitmap
        {
            get { return m_bitmap; }
        }

        public int Width
        {
            get { return m_bitmap.Width; }
        }

        public int Height
        {
            get { return m_bitmap.Height; }
        }

        public Size Size
        {
            get { return m_bitmap.Size; }
        }

        /// <summary>Draws the bitmap with its top left corner at (x, y).</summary>
        public void Draw(Graphics g, int x, int y)
        {
            g.DrawImage(m_bitmap, x, y, m_bitmap.Width, m_bitmap.Height);
        }
    }
}
