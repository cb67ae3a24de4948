/*
 * Scales distances between metres and the chosen survey units by one metres-per-unit factor,
 * leaving the missing value untouched.
 */
using System;
using Brimeto.Notelib.Units;

namespace Brimeto.Notelib
{
    /// <summary>
    /// Conversions between metres and the user's survey units.
    /// </summary>
    public static class NLConvert
    {
        /// <summary>
        /// Exactly 1200/3937 m, about 0.3048006, slightly longer than the international foot.
        /// </summary>
        private const double USSurveyFootInMeters = 1200.0 / 3937.0;
        private const double InternationalFootInMeters = 0.3048;

        private static double MetersPerUnit(SurveyUnits units)
        {
            switch (units)
            {
                case SurveyUnits.USSurveyFeet:
                    return USSurveyFootInMeters;
                case SurveyUnits.InternationalFeet:
                    return InternationalFootInMeters;
                default:
                    // Metres, and any other unit value, scale by 1.
                    return 1.0;
            }
        }

        public static double UserUnitsToMeters(double value, SurveyUnits units)
        {
            // Passed through unscaled: −9.99e27 times 0.3048 would be about −3.04e27, which
            // IsMissingValue no longer recognises.
            if (NLConstants.IsMissingValue(value))
                return value;
            return value * MetersPerUnit(units);
        }

        public static double MetersToUserUnits(double value, SurveyUnits units)
        {
            if (NLConstants.IsMissingValue(value))
                return value;
            return value / MetersPerUnit(units);
        }
    }
}
