namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Hints about the job data.
    /// </summary>
    public enum TDataHint
    {
        eGCDataHint_Show,
        eGCDataHint_DataChanged
    }
}
