using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfExtents
    {
        public NativeDxfLocation GetTopLeft()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLocation GetBottomRight()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsEmpty()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
