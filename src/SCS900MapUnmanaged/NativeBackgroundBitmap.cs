using System;

namespace SCS900MapUnmanaged
{
    public class NativeBackgroundBitmap : IDisposable
    {
        public NativeBackgroundBitmap()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public void CreateBitmap(int width, int height)
        {
            throw new NotImplementedException(); // GEN
        }
        public void DrawBitmap(IntPtr hdc, int x, int y, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public void Erase()
        {
            throw new NotImplementedException(); // GEN
        }
        public uint GetBackgroundColor()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetBackgroundColor(uint color)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDeviceContext GetDC()
        {
            throw new NotImplementedException(); // GEN
        }
        public IntPtr GetHDC()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetWidth()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetHeight()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool TransparentBlt(int x, int y, int width, int height, IntPtr srcDC, int srcX, int srcY, int srcWidth, int srcHeight, uint transparentColor)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
