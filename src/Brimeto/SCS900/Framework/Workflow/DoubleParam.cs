using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Converter;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A distance setting in metres. Its value is the missing value while it is not valid.
    /// </summary>
    public class DoubleParam : WorkflowParam
    {
        private double m_dValue;

        public DoubleParam(double defaultValue)
        {
            DoubleValue = defaultValue;
        }

        public double DoubleValue
        {
            get { return m_bIsValid ? m_dValue : NLConstants.MissingValue; }
            set
            {
                m_dValue = value;
                m_bIsValid = !NLConstants.IsMissingValue(value);
            }
        }

        /// <summary>The value as a distance with its unit.</summary>
        public NLSmartString ValueWithUnit
        {
            get { return Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.Distance).ToString(DoubleValue, false, true); }
        }

        public override void SetValueFromText(string text)
        {
            DoubleValue = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.Distance).FromString(text);
        }
    }
}
