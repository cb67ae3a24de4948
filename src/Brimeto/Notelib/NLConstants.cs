using System;

namespace Brimeto.Notelib
{
    /// <summary>
    /// Constants shared by the Notelib types.
    /// </summary>
    public static class NLConstants
    {
        /// <summary>The value a double holds when it is not known.</summary>
        public const double MissingValue = -9.99e27;

        /// <summary>True for the missing value (and for anything at or below it).</summary>
        public static bool IsMissingValue(double value)
        {
            return value <= MissingValue * 0.999999 || double.IsNaN(value);
        }
    }
}
