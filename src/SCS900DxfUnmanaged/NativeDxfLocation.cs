using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfLocation
    {
        public void GetPosition(out double x, out double y, out double z)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
