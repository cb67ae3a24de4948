namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// How the stakeout guidance is given.
    /// </summary>
    public enum StakeoutGuideTypes
    {
        Offset
    }
}
