using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// A memory bitmap to draw the map into. Its HDC (GetHDC) is the GetHdc() handle of a Graphics
    /// on the bitmap, kept until the bitmap is re-created or disposed; Graphics.FromHdc on it draws
    /// into the bitmap. Colours are COLORREFs (0x00BBGGRR).
    /// </summary>
    public class NativeBackgroundBitmap : IDisposable
    {
        private Bitmap m_bitmap;
        private Graphics m_graphics;
        private IntPtr m_hdc = IntPtr.Zero;
        private uint m_backgroundColor = 0x00FFFFFF;

        public NativeBackgroundBitmap()
        {
        }

        /// <summary>Only the handle table entry is left to drop: the GDI+ objects finalize themselves.</summary>
        ~NativeBackgroundBitmap()
        {
            NativeBridge.UnregisterHdc(m_hdc, m_bitmap);
        }

        public virtual void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            if (m_bitmap == null)
                return;
            NativeBridge.UnregisterHdc(m_hdc, m_bitmap);
            // The Graphics is busy while its HDC is out: release it before disposing.
            m_graphics.ReleaseHdc(m_hdc);
            m_graphics.Dispose();
            m_bitmap.Dispose();
            m_hdc = IntPtr.Zero;
            m_graphics = null;
            m_bitmap = null;
        }

        /// <summary>(Re)creates the bitmap; its HDC changes.</summary>
        public void CreateBitmap(int width, int height)
        {
            Release();
            m_bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            m_graphics = Graphics.FromImage(m_bitmap);
            m_hdc = m_graphics.GetHdc();
            NativeBridge.RegisterHdc(m_hdc, m_bitmap);
        }

        /// <summary>Draws this bitmap at (x, y) into the device context hdc (the last argument is not used).</summary>
        public void DrawBitmap(IntPtr hdc, int x, int y, bool b)
        {
            if (m_bitmap != null)
                NativeBridge.DrawHdcBitmap(hdc, new Rectangle(x, y, m_bitmap.Width, m_bitmap.Height), m_hdc, new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height), null);
        }

        /// <summary>Fills the bitmap with the background colour.</summary>
        public void Erase()
        {
            if (m_bitmap == null)
                return;
            using (Graphics g = Graphics.FromHdc(m_hdc))
                g.Clear(ToColor(m_backgroundColor));
        }

        public uint GetBackgroundColor()
        {
            return m_backgroundColor;
        }

        public void SetBackgroundColor(uint color)
        {
            m_backgroundColor = color;
        }

        /// <summary>A new device context on the HDC (whose m_hDC is zero before CreateBitmap).</summary>
        public NativeDeviceContext GetDC()
        {
            NativeDeviceContext dc = new NativeDeviceContext();
            dc.Attach(m_hdc);
            return dc;
        }

        /// <summary>The HDC, IntPtr.Zero before CreateBitmap.</summary>
        public IntPtr GetHDC()
        {
            return m_hdc;
        }

        public int GetWidth()
        {
            return m_bitmap == null ? 0 : m_bitmap.Width;
        }

        public int GetHeight()
        {
            return m_bitmap == null ? 0 : m_bitmap.Height;
        }

        /// <summary>
        /// Copies the source part of the bitmap behind srcDC into (x, y, width, height) of this
        /// bitmap, stretching when the sizes differ, leaving out the pixels of the transparent
        /// colour (a COLORREF).
        /// </summary>
        public bool TransparentBlt(int x, int y, int width, int height, IntPtr srcDC, int srcX, int srcY, int srcWidth, int srcHeight, uint transparentColor)
        {
            if (m_bitmap == null)
                return false;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                Color key = ToColor(transparentColor);
                attributes.SetColorKey(key, key);
                return NativeBridge.DrawHdcBitmap(m_hdc, new Rectangle(x, y, width, height), srcDC, new Rectangle(srcX, srcY, srcWidth, srcHeight), attributes);
            }
        }

        private static Color ToColor(uint colorRef)
        {
            return Color.FromArgb((int)(colorRef & 0xFF), (int)((colorRef >> 8) & 0xFF), (int)((colorRef >> 16) & 0xFF));
        }
    }
}
