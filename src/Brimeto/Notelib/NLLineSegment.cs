using System;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.Notelib
{
    public class NLLineSegment : SCS900PLineSegment
    {
        public bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
