using System;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.Notelib
{
    public class NLArcSegment : SCS900PLineSegment
    {
        public bool Left { get { throw new NotImplementedException(); } } // GEN
        public double Radius { get { throw new NotImplementedException(); } } // GEN
        public NLLocation RadiusPoint { get { throw new NotImplementedException(); } } // GEN
    }
}
