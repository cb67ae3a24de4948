namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Hints about the job data: sent before (1) and after (2) the data or the coverage map changes.
    /// </summary>
    public enum TDataHint
    {
        eGCDataHint_Show = 1,
        eGCDataHint_DataChanged = 2
    }
}
