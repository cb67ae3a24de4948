using System;
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public class StationPoint
    {
        public NLLocation Point { get { throw new NotImplementedException(); } } // GEN
        public double Station { get { throw new NotImplementedException(); } } // GEN
    }
}
