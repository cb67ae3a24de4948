namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// What is known of an inspected point: whether it is a re-inspection.
    /// </summary>
    public class SyncPointInfo
    {
        public bool IsReinspection { get; }
    }
}
