using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfEntity
    {
        public static IntPtr getCPtr(NativeDxfEntity obj)
        {
            throw new NotImplementedException(); // GEN
        }
        public CPDxfRecType GetRecType()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
