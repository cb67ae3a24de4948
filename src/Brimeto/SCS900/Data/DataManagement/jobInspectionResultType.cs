namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The result of an inspection.
    /// </summary>
    public enum jobInspectionResultType
    {
        Pass,
        Fail
    }
}
