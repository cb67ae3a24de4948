using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// Measurement settings: grade tolerances, coverage intervals and the second surface offset,
    /// all in metres.
    /// </summary>
    public static class MeasurementSettingWorkflowArgs
    {
        public static DoubleParam CutDisplayInterval { get; } = new DoubleParam(0.1);
        public static DoubleParam FillDisplayInterval { get; } = new DoubleParam(0.1);
        /// <summary>Largest cut still on grade.</summary>
        public static DoubleParam HighTolerance { get; } = new DoubleParam(0.03);
        /// <summary>Largest fill still on grade, as a distance.</summary>
        public static DoubleParam LowTolerance { get; } = new DoubleParam(0.03);
        public static DoubleParam SecondSurfaceOffset { get; } = new DoubleParam(0.0);
        public static IntParam SecondSurfaceOffsetType { get; } = new IntParam((int)SurfaceOffsetType.Vertical);
    }
}
