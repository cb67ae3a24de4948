namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The record type and subtype of a job point.
    /// </summary>
    public class JOB_POINT_RECORD_TYPE
    {
        public jobPointRecType ePointRecType;
        public jobPointSubType ePointRecSubType;
    }
}
