using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfLineIterator
    {
        public NativeDxfLineIterator(NativeDxfFile file, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLineIterator(NativeDxfFile file, double x, double y, double searchRadius, bool b)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfEntity Iterate()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
