using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// Stakeout settings.
    /// </summary>
    public static class StakeoutSettingArgs
    {
        /// <summary>Horizontal distance in metres within which a staked point is in tolerance.</summary>
        public static DoubleParam HorizontalTolerance { get; } = new DoubleParam(0.05);
    }
}
