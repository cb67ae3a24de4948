using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfPoint
    {
        public NativeDxfPoint(IntPtr cPtr, bool cMemoryOwn)
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLocation GetLocation()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
