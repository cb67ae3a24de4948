namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The subtype of a job point record.
    /// </summary>
    public enum jobPointSubType
    {
        JD_PT_NONE_SUBTYPE,
        JD_PT_STAKE_FLAG
    }
}
