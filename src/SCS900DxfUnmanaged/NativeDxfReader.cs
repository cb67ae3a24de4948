using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfReader : IDisposable
    {
        public NativeDxfReader(bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public uint ReadDXF(string fileName, NativeDxfFile dxfFile)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
