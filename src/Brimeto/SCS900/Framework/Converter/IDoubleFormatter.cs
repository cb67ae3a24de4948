using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Converter
{
    /// <summary>
    /// Formats values of one kind for display and parses what the user typed.
    /// </summary>
    public interface IDoubleFormatter
    {
        NLSmartString ToString(double value);
        /// <param name="bShowSign">Put a + before positive values.</param>
        /// <param name="bShowUnit">Put the unit after the value.</param>
        NLSmartString ToString(double value, bool bShowSign, bool bShowUnit);
        NLSmartString ToString(double value, bool bShowSign, bool bShowUnit, int precision);
        /// <summary>The value of the text, unit allowed; the missing value for empty or bad text.</summary>
        double FromString(string text);
    }
}
