using System;
using System.Drawing;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// A device context: an HDC (a Graphics' GetHdc() handle) that Graphics.FromHdc(m_hDC) draws
    /// into. It never owns the handle: Dispose and Detach only let it go.
    /// </summary>
    public class NativeDeviceContext : IDisposable
    {
        public IntPtr m_hDC;

        public NativeDeviceContext()
        {
            m_hDC = IntPtr.Zero;
        }

        public virtual void Dispose()
        {
            Detach();
        }

        public void Attach(IntPtr hdc)
        {
            m_hDC = hdc;
        }

        public void Detach()
        {
            m_hDC = IntPtr.Zero;
        }

        /// <summary>
        /// Copies the width x height part at (srcX, srcY) of the bitmap behind srcDC (a
        /// NativeBackgroundBitmap's HDC) to (x, y) here. Only a plain copy (SRCCOPY) is done,
        /// whatever rop says.
        /// </summary>
        public bool BitBlt(int x, int y, int width, int height, IntPtr srcDC, int srcX, int srcY, uint rop)
        {
            return NativeBridge.DrawHdcBitmap(m_hDC, new Rectangle(x, y, width, height), srcDC, new Rectangle(srcX, srcY, width, height), null);
        }
    }
}
