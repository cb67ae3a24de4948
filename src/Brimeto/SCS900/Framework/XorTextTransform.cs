namespace Brimeto.SCS900.Framework
{
    /// <summary>
    /// Stands for the transform of the program's hidden texts. It decodes nothing: the text is
    /// returned unchanged.
    /// </summary>
    public static class XorTextTransform
    {
        public static string XorChars(string text, int key)
        {
            return text;
        }
    }
}
