using System.Drawing;

namespace Brimeto.SCS900.Framework.Data
{
    public static class PipeInspectionColors
    {
        public static Color NOT_INSPECTED_COLOR;
        public static Color RE_INSPECTION_COLOR;
        public static Color FAILED_COLOR;
        public static Color ALL_PASSED_COLOR;
        public static Color IN_PROGRESS_COLOR;
    }
}
