/*
 * A yes/no setting that the value setter always marks valid, while parsing text may leave it
 * invalid.
 */
namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A yes or no setting.
    /// </summary>
    public class BoolParam : WorkflowParam
    {
        private bool m_bValue;

        public BoolParam(bool defaultValue)
        {
            BoolValue = defaultValue;
        }

        public bool BoolValue
        {
            get { return m_bValue; }
            set
            {
                m_bValue = value;
                m_bIsValid = true;
            }
        }

        public override void SetValueFromText(string text)
        {
            // bool.TryParse takes True or False in any letter case; other text, such as yes,
            // leaves the value false and the setting invalid.
            m_bIsValid = bool.TryParse(text, out m_bValue);
        }
    }
}
