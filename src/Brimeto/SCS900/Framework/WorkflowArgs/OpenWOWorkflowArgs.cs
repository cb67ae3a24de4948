using Brimeto.Notelib.Units;
using Brimeto.SCS900.Framework.Workflow;

namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// Settings of the open work order.
    /// </summary>
    public static class OpenWOWorkflowArgs
    {
        /// <summary>The survey units, a SurveyUnits value.</summary>
        public static IntParam SurveyUnit { get; } = new IntParam((int)SurveyUnits.Meters);
    }
}
