namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The record type of a job point.
    /// </summary>
    public enum jobPointRecType
    {
        JD_PT_NONE,
        Shot_Point,
        Control,
        CP_Point,
        Stake_Point,
        JD_PT_CENTER,
        JD_PT_REF,
        JD_PT_REF_54,
        JD_PT_STAKE_IO
    }
}
