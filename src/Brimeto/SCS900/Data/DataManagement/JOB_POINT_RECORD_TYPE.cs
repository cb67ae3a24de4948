namespace Brimeto.SCS900.Data.DataManagement
{
    public class JOB_POINT_RECORD_TYPE
    {
        public jobPointRecType ePointRecType;
        public jobPointSubType ePointRecSubType;
    }
}
