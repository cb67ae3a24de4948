using System;
using System.Globalization;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Converter
{
    /// <summary>
    /// The formatters of the program. Distances are metres, angles are radians shown in degrees,
    /// slopes are ratios shown in percent.
    /// </summary>
    public class Formatters
    {
        private static readonly Formatters s_instance = new Formatters();

        /// <summary>Decimals of a distance.</summary>
        private const int DefaultDistancePrecision = 3;

        private readonly IDoubleFormatter m_distanceFormatter = new DoubleFormatter("m", 1.0, DefaultDistancePrecision);
        private readonly IDoubleFormatter m_degreeFormatter = new DoubleFormatter("\u00b0", 180.0 / Math.PI, 1);
        private readonly IDoubleFormatter m_slopeFormatter = new DoubleFormatter("%", 100.0, 2);

        public static Formatters Instance
        {
            get { return s_instance; }
        }

        public int DistancePrecision
        {
            get { return DefaultDistancePrecision; }
        }

        public IDoubleFormatter GetDoubleFormatter(DoubleFormatTypes type)
        {
            switch (type)
            {
                case DoubleFormatTypes.FullDegree180:
                    return m_degreeFormatter;
                case DoubleFormatTypes.AlignmentItem:
                    return m_slopeFormatter;
                default:
                    return m_distanceFormatter;
            }
        }

        /// <summary>
        /// Turns an azimuth (clockwise from north) into an angle counter-clockwise from the x axis
        /// of this program's grid (x east, y north), and back: the turn is its own inverse.
        /// </summary>
        public double AdjustForGridDirection(double angle)
        {
            if (NLConstants.IsMissingValue(angle))
                return angle;
            return NLMath.PI_DIV_2 - angle;
        }

        /// <summary>
        /// Shows a value times a scale with a fixed number of decimals and a unit.
        /// </summary>
        private class DoubleFormatter : IDoubleFormatter
        {
            private readonly string m_sUnit;
            private readonly double m_dScale;
            private readonly int m_iPrecision;

            public DoubleFormatter(string unit, double scale, int precision)
            {
                m_sUnit = unit;
                m_dScale = scale;
                m_iPrecision = precision;
            }

            public NLSmartString ToString(double value)
            {
                return ToString(value, false, false, m_iPrecision);
            }

            public NLSmartString ToString(double value, bool bShowSign, bool bShowUnit)
            {
                return ToString(value, bShowSign, bShowUnit, m_iPrecision);
            }

            public NLSmartString ToString(double value, bool bShowSign, bool bShowUnit, int precision)
            {
                if (NLConstants.IsMissingValue(value))
                    return NLSmartString.FromFixedText("?");
                string text = (value * m_dScale).ToString("F" + Math.Max(0, precision), CultureInfo.InvariantCulture);
                if (bShowSign && value > 0.0)
                    text = "+" + text;
                if (bShowUnit)
                    text += m_sUnit == "m" ? " m" : m_sUnit;
                return NLSmartString.FromFixedText(text);
            }

            public double FromString(string text)
            {
                string number = (text ?? string.Empty).Trim();
                if (number.EndsWith(m_sUnit))
                    number = number.Substring(0, number.Length - m_sUnit.Length).Trim();
                double value;
                if (number.Length == 0 || !double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return NLConstants.MissingValue;
                return value / m_dScale;
            }
        }
    }
}
