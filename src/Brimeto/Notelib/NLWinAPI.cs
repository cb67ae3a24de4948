using System.Drawing;

namespace Brimeto.Notelib
{
    public static class NLWinAPI
    {
        /// <summary>The colour as a Win32 COLORREF, 0x00BBGGRR.</summary>
        public static uint ColorToRGB(Color color)
        {
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }
    }
}
