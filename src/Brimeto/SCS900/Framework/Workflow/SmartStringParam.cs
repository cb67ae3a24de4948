/*
 * A text setting that is valid from construction on, since any text, even empty, is accepted and
 * kept as fixed text.
 */
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Workflow
{
    /// <summary>
    /// A text setting.
    /// </summary>
    public class SmartStringParam : WorkflowParam
    {
        private NLSmartString m_value = NLSmartString.Empty;

        public SmartStringParam()
        {
            m_bIsValid = true;
        }

        public override void SetValueFromText(string text)
        {
            m_value = NLSmartString.FromFixedText(text);
            m_bIsValid = true;
        }
    }
}
