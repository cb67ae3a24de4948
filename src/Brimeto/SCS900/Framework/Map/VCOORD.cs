using System;

namespace Brimeto.SCS900.Framework.Map
{
    public struct VCOORD
    {
        public double x;
        public double y;
        public double z;
        public static VCOORD operator +(VCOORD a, VCOORD b)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
