using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfFile : IDisposable
    {
        public NativeDxfFile()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfExtents GetExtents(bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLayer GetLayer(int index)
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetLayerCount()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetEmptyExtents()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
