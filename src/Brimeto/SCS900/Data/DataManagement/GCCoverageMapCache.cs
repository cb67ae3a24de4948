using System;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class GCCoverageMapCache
    {
        public static GCCoverageMapCache Cache { get { throw new NotImplementedException(); } } // GEN
        public double this[int index] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public void Clear()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsEmpty()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
