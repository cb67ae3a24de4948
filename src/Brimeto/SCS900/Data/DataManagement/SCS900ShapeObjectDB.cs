using System;

namespace Brimeto.SCS900.Data.DataManagement
{
    public class SCS900ShapeObjectDB
    {
        public static SCS900ShapeObjectDB Instance { get { throw new NotImplementedException(); } } // GEN
        public InspectionDataManager InspectionDataManager { get { throw new NotImplementedException(); } } // GEN
    }
}
