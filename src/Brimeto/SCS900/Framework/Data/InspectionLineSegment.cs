using System;

namespace Brimeto.SCS900.Framework.Data
{
    public class InspectionLineSegment : SCS900PLineSegment
    {
        public bool IsTangentSegment { get { throw new NotImplementedException(); } } // GEN
    }
}
