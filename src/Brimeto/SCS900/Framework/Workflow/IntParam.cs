/*
 * A whole-number setting that the value setter always marks valid, while parsing text may leave it
 * invalid.
 */
using System.Globalization;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A whole-number setting.
    /// </summary>
    public class IntParam : WorkflowParam
    {
        private int m_iValue;

        public IntParam(int defaultValue)
        {
            IntValue = defaultValue;
        }

        public int IntValue
        {
            get { return m_iValue; }
            set
            {
                m_iValue = value;
                m_bIsValid = true;
            }
        }

        public override void SetValueFromText(string text)
        {
            // Parses with the invariant culture and NumberStyles.Integer, so a sign and
            // surrounding spaces pass, but 1,000 or a number too large for int fails and leaves
            // the value 0 and the setting invalid.
            m_bIsValid = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out m_iValue);
        }
    }
}
