using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfObjectIterator
    {
        public NativeDxfObjectIterator(NativeDxfFile file, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public void StartIterate()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfEntity Iterate()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
