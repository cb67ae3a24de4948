using System;

namespace SCS900MapUnmanaged
{
    public class NativeDeviceContext : IDisposable
    {
        public NativeDeviceContext()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public IntPtr m_hDC;
        public void Attach(IntPtr hdc)
        {
            throw new NotImplementedException(); // GEN
        }
        public void Detach()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool BitBlt(int x, int y, int width, int height, IntPtr srcDC, int srcX, int srcY, uint rop)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
