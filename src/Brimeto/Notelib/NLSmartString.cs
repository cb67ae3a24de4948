namespace Brimeto.Notelib
{
    /// <summary>
    /// A text shown to the user. ToString gives the text.
    /// </summary>
    public class NLSmartString
    {
        public static NLSmartString Empty = new NLSmartString(string.Empty);

        private readonly string m_sText;

        protected NLSmartString(string text)
        {
            m_sText = text ?? string.Empty;
        }

        /// <summary>A smart string holding a fixed text.</summary>
        public static NLSmartString FromFixedText(string text)
        {
            return new NLSmartString(text);
        }

        public override string ToString()
        {
            return m_sText;
        }
    }
}
