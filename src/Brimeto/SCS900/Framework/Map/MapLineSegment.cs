using System;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Map
{
    public class MapLineSegment
    {
        public MapLineSegment()
        {
            throw new NotImplementedException(); // GEN
        }
        public NLLocation Location1 { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public NLLocation Location2 { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
    }
}
