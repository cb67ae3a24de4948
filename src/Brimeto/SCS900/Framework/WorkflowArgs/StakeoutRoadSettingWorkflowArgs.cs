using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// Road stakeout settings.
    /// </summary>
    public static class StakeoutRoadSettingWorkflowArgs
    {
        /// <summary>Depth of the subgrade below the road surface in metres.</summary>
        public static DoubleParam RoadSubgrade { get; } = new DoubleParam(0.0);
    }
}
