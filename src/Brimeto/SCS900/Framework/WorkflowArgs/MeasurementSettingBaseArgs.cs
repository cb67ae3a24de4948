using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// Measurement settings shared by the measuring workflows.
    /// </summary>
    public static class MeasurementSettingBaseArgs
    {
        /// <summary>Size of a coverage grid cell in metres.</summary>
        public static DoubleParam GridSize { get; } = new DoubleParam(1.0);
    }
}
