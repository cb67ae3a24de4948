using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfArc
    {
        public NativeDxfArc(IntPtr cPtr, bool cMemoryOwn)
        {
            throw new NotImplementedException(); // GEN
        }
        public string GetName()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
