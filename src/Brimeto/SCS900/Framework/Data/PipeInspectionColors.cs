using System.Drawing;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The colours that show the inspection state of a pipe segment.
    /// </summary>
    public static class PipeInspectionColors
    {
        public static readonly Color NOT_INSPECTED_COLOR = Color.Gray;
        public static readonly Color RE_INSPECTION_COLOR = Color.Orange;
        public static readonly Color FAILED_COLOR = Color.Red;
        public static readonly Color ALL_PASSED_COLOR = Color.Green;
        public static readonly Color IN_PROGRESS_COLOR = Color.Gold;
    }
}
