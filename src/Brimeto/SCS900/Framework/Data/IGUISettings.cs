/*
 * Declares the drawing resources a map asks for: fonts, icons for job points and utility nodes,
 * check and stakeout flags, the centre line image, device flags and a helper that draws text
 * turned by an angle.
 */
using System.Drawing;
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The fonts, symbols and flags the map draws with.
    /// </summary>
    public interface IGUISettings
    {
        /// <summary>
        /// Draws with the caller's Graphics, font, brush and format, so the text follows whatever
        /// state the caller has set on them.
        /// </summary>
        void DrawRotatedText(string text, Graphics g, Font font, Brush brush, StringFormat format, int x, int y, double angle);
        NLSmartBitmap GetCLImage();
        Icon GetCheckedFailedFlag();
        Icon GetCheckedPassedFlag();
        Icon GetCheckedReInspectFlag();
        Icon GetCheckedUnknownFlag();
        Icon GetFittingIcon();
        Icon GetHeadwallIcon();
        /// <summary>
        /// Each of the three job point icon methods chooses its icon by record type and data group
        /// together.
        /// </summary>
        Icon GetJobCurvePointIcon(jobPointRecType recType, jobDataGroup dataGroup);
        Icon GetJobPointIcon(jobPointRecType recType, jobDataGroup dataGroup);
        Icon GetJobPointSolidIcon(jobPointRecType recType, jobDataGroup dataGroup);
        Icon GetJunctionBoxIcon();
        Icon GetManholeIcon();
        Font GetMapFont();
        Icon GetStakeoutInToleranceFlag();
        Icon GetStakeoutIndeterminateToleranceFlag();
        Icon GetStakeoutOutOfToleranceFlag();
        Font GetTurnArrowFont();
        /// <summary>
        /// These two flags let callers size fonts and drawings for the platform they run on.
        /// </summary>
        bool IsOnCEDevice();
        bool ShouldEnlargeFonts();
    }
}
