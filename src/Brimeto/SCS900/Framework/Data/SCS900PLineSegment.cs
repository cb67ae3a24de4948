using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public class SCS900PLineSegment
    {
        public double m_dStartStation;
        public double m_dEndStation;
        public SegmentType m_type;
        public SegmentType Type { get { throw new NotImplementedException(); } } // GEN
        public NLLocation V1 { get { throw new NotImplementedException(); } } // GEN
        public NLLocation V2 { get { throw new NotImplementedException(); } } // GEN
    }
}
