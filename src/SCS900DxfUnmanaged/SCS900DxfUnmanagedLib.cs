using System;
using Brimeto.SCS900.Framework.Data;

namespace SCS900DxfUnmanaged
{
    public static class SCS900DxfUnmanagedLib
    {
        public static SCS900Polyline ConvertLine(NativeDxfPLine line, double itemUnits)
        {
            throw new NotImplementedException(); // GEN
        }
        public static SCS900Polyline ConvertLine(NativeDxfArc arc, double itemUnits)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
