using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// The device contexts of the native layer. An HDC is a Graphics' GetHdc() handle, which
    /// Graphics.FromHdc draws into; the bitmap behind the HDC of a NativeBackgroundBitmap is found
    /// through a table, so the blits can read their source.
    /// </summary>
    internal static partial class NativeBridge
    {
        private static readonly Dictionary<IntPtr, Bitmap> s_hdcBitmaps = new Dictionary<IntPtr, Bitmap>();

        internal static void RegisterHdc(IntPtr hdc, Bitmap bitmap)
        {
            lock (s_hdcBitmaps)
                s_hdcBitmaps[hdc] = bitmap;
        }

        /// <summary>Drops the entry of hdc if it still belongs to the bitmap.</summary>
        internal static void UnregisterHdc(IntPtr hdc, Bitmap bitmap)
        {
            Bitmap registered;
            lock (s_hdcBitmaps)
            {
                if (s_hdcBitmaps.TryGetValue(hdc, out registered) && registered == bitmap)
                    s_hdcBitmaps.Remove(hdc);
            }
        }

        /// <summary>
        /// Draws the source rectangle of the bitmap behind srcDC into the destination rectangle of
        /// the device context hdc, stretching when the sizes differ; the attributes (a colour key)
        /// may be null. False when either context is unknown.
        /// </summary>
        internal static bool DrawHdcBitmap(IntPtr hdc, Rectangle destination, IntPtr srcDC, Rectangle source, ImageAttributes attributes)
        {
            Bitmap bitmap;
            lock (s_hdcBitmaps)
                s_hdcBitmaps.TryGetValue(srcDC, out bitmap);
            if (bitmap == null || hdc == IntPtr.Zero)
                return false;

            using (Graphics g = Graphics.FromHdc(hdc))
            {
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(bitmap, destination, source.X, source.Y, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
            }
            return true;
        }
    }
}
