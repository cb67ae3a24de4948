using System;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class SyncPointInfo
    {
        public bool IsReinspection { get { throw new NotImplementedException(); } } // GEN
    }
}
