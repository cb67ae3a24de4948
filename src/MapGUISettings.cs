/*
 * Supplies the map with its fonts and drawn images. Point symbols and flags come from GetIcon,
 * which draws a 15-pixel bitmap for a symbol, colour and fill, turns it into an Icon and keeps it
 * in a dictionary keyed on those three, so a later request for the same combination returns the
 * same Icon object. Job point icons take their symbol from SymbolOf and their colour from ColorOf,
 * while flags and utility icons pass fixed ones. The same dictionary serves as the lock for the
 * lazily made CL image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Data;

/// <summary>
/// The look of the map the program hands to it (MainMapClass.SetGUISettings): fonts, and the
/// point symbols, flags and centre line marker, drawn in code. A point's symbol follows its
/// record type, its colour its data group.
/// </summary>
public class MapGUISettings : IGUISettings
{
    #region Symbols
    /// <summary>
    /// Icons are this many pixels square; every shape is drawn within coordinates 0 to 14 to fit.
    /// </summary>
    private const int IconSize = 15;

    /// <summary>
    /// The shapes GetIcon can draw; its switch has a case for each.
    /// </summary>
    private enum Symbol
    {
        Cross,
        Triangle,
        Target,
        Flag,
        Circle,
        Square,
        Diamond,
        Bar
    }

    /// <summary>
    /// Shared by the manhole, junction box, headwall and fitting icons, which differ only by symbol
    /// and fill.
    /// </summary>
    private static readonly Color UtilityColor = Color.SaddleBrown;
    #endregion

    /// <summary>
    /// Icon cache keyed by symbol, ARGB colour and fill; it is also the lock object for the CL
    /// image.
    /// </summary>
    private readonly Dictionary<string, Icon> m_icons = new Dictionary<string, Icon>();
    /// <summary>
    /// Made once and handed to every caller of GetTurnArrowFont, so callers share one Font.
    /// </summary>
    private readonly Font m_turnArrowFont = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
    private NLSmartBitmap m_clImage;

    #region Fonts and text
    /// <summary>Null: the map draws with its own font.</summary>
    public Font GetMapFont()
    {
        return null;
    }

    public Font GetTurnArrowFont()
    {
        return m_turnArrowFont;
    }

    public bool IsOnCEDevice()
    {
        return false;
    }

    public bool ShouldEnlargeFonts()
    {
        return false;
    }

    /// <summary>
    /// Draws the text about (x, y) along the angle: degrees clockwise from north, so 90 reads
    /// left to right.
    /// </summary>
    public void DrawRotatedText(string text, Graphics g, Font font, Brush brush, StringFormat format, int x, int y, double angle)
    {
        // Saving and restoring the state keeps the translation and rotation from carrying over to
        // later drawing on the same Graphics.
        GraphicsState state = g.Save();
        g.TranslateTransform(x, y);
        // GDI+ turns clockwise from the x axis, so subtracting 90 converts the bearing: 90 becomes
        // 0 and the text reads left to right, while 0 (north) becomes -90 and the text runs
        // upwards.
        g.RotateTransform((float)(angle - 90));
        g.DrawString(text, font, brush, 0, 0, format);
        g.Restore(state);
    }
    #endregion

    #region Images
    /// <summary>The centre line marker: "CL" over a point downwards.</summary>
    public NLSmartBitmap GetCLImage()
    {
        // Locks on the icon cache so two threads cannot both build the image.
        lock (m_icons)
        {
            if (m_clImage == null)
            {
                // 20 by 20: the text at the top, then an arrowhead from y 12 down to its tip at
                // (10, 19).
                Bitmap bitmap = new Bitmap(20, 20);
                using (Graphics g = Graphics.FromImage(bitmap))
                using (Font font = new Font(FontFamily.GenericSansSerif, 7f, FontStyle.Bold))
                {
                    g.DrawString("CL", font, Brushes.Black, 1, 0);
                    g.FillPolygon(Brushes.Black, new[] { new Point(5, 12), new Point(15, 12), new Point(10, 19) });
                }
                m_clImage = new NLSmartBitmap(bitmap);
            }
            return m_clImage;
        }
    }

    public Icon GetJobPointIcon(jobPointRecType recType, jobDataGroup dataGroup)
    {
        return GetIcon(SymbolOf(recType, dataGroup), ColorOf(recType, dataGroup), false);
    }

    public Icon GetJobPointSolidIcon(jobPointRecType recType, jobDataGroup dataGroup)
    {
        return GetIcon(SymbolOf(recType, dataGroup), ColorOf(recType, dataGroup), true);
    }

    /// <summary>
    /// Curve points always use a circle, whatever the record type; only the colour follows the
    /// point.
    /// </summary>
    public Icon GetJobCurvePointIcon(jobPointRecType recType, jobDataGroup dataGroup)
    {
        return GetIcon(Symbol.Circle, ColorOf(recType, dataGroup), false);
    }

    /// <summary>
    /// Stakeout flags are filled; the checked flags below reuse two of these colours but are
    /// outlined, and the fill in the cache key keeps them apart.
    /// </summary>
    public Icon GetStakeoutInToleranceFlag()
    {
        return GetIcon(Symbol.Flag, Color.Green, true);
    }

    public Icon GetStakeoutOutOfToleranceFlag()
    {
        return GetIcon(Symbol.Flag, Color.Red, true);
    }

    public Icon GetStakeoutIndeterminateToleranceFlag()
    {
        return GetIcon(Symbol.Flag, Color.Gold, true);
    }

    public Icon GetCheckedPassedFlag()
    {
        return GetIcon(Symbol.Flag, Color.Green, false);
    }

    public Icon GetCheckedFailedFlag()
    {
        return GetIcon(Symbol.Flag, Color.Red, false);
    }

    public Icon GetCheckedReInspectFlag()
    {
        return GetIcon(Symbol.Flag, Color.Orange, false);
    }

    public Icon GetCheckedUnknownFlag()
    {
        return GetIcon(Symbol.Flag, Color.Gray, false);
    }

    public Icon GetManholeIcon()
    {
        return GetIcon(Symbol.Circle, UtilityColor, false);
    }

    public Icon GetJunctionBoxIcon()
    {
        return GetIcon(Symbol.Square, UtilityColor, false);
    }

    public Icon GetHeadwallIcon()
    {
        return GetIcon(Symbol.Bar, UtilityColor, true);
    }

    public Icon GetFittingIcon()
    {
        return GetIcon(Symbol.Diamond, UtilityColor, false);
    }

    /// <summary>
    /// Record types not listed get a cross. Reference points become a flag only in the stake flag
    /// group, so a JD_PT_REF point there draws a blue flag and elsewhere a square.
    /// </summary>
    private static Symbol SymbolOf(jobPointRecType recType, jobDataGroup dataGroup)
    {
        switch (recType)
        {
            case jobPointRecType.Control:
            case jobPointRecType.JD_PT_CENTER:
                return Symbol.Triangle;
            case jobPointRecType.Stake_Point:
            case jobPointRecType.JD_PT_STAKE_IO:
                return Symbol.Target;
            case jobPointRecType.JD_PT_REF:
            case jobPointRecType.JD_PT_REF_54:
                return dataGroup == jobDataGroup.JD_DG_STAKE_FLAG ? Symbol.Flag : Symbol.Square;
            default:
                return Symbol.Cross;
        }
    }

    /// <summary>Control points red; else stakeout groups blue, setup groups green, measured groups black, others grey.</summary>
    private static Color ColorOf(jobPointRecType recType, jobDataGroup dataGroup)
    {
        // This is checked before the data group, so control and centre points stay red in any
        // group; a Control point in jobMeasuredPoint is a red triangle.
        if (recType == jobPointRecType.Control || recType == jobPointRecType.JD_PT_CENTER)
            return Color.Red;
        switch (dataGroup)
        {
            case jobDataGroup.JD_DG_GPS_STAKEOUT_BASE:
            case jobDataGroup.JD_DG_GPS_STAKEOUT_ROVER:
            case jobDataGroup.JD_DG_STAKE_FLAG:
            case jobDataGroup.JD_DG_STAKE_IO:
                return Color.Blue;
            case jobDataGroup.tbmGCSetupPoints:
            case jobDataGroup.tbmGPSSetupPoints:
            case jobDataGroup.tbmLocalSetupPoints:
                return Color.DarkGreen;
            case jobDataGroup.jobMeasuredPoint:
            case jobDataGroup.jobShotPoint:
            case jobDataGroup.jobStaticVector:
            case jobDataGroup.jobSwingPoint:
                return Color.Black;
            default:
                return Color.DimGray;
        }
    }

    /// <summary>The icon of the symbol in the colour, outlined or filled; made once, then shared.</summary>
    private Icon GetIcon(Symbol symbol, Color color, bool filled)
    {
        // Using ARGB makes equal colours share one key whichever way they were built; a filled red
        // flag gives "Flag/-65536/True".
        string key = symbol + "/" + color.ToArgb() + "/" + filled;
        // Lookup and insertion happen under one lock, so concurrent callers get the same Icon
        // instead of each drawing one.
        lock (m_icons)
        {
            Icon icon;
            if (m_icons.TryGetValue(key, out icon))
                return icon;

            // The bitmap, path, pen and brush are disposed when the block ends; only the Icon made
            // from the bitmap's handle is kept.
            using (Bitmap bitmap = new Bitmap(IconSize, IconSize))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (GraphicsPath path = new GraphicsPath())
            using (Pen pen = new Pen(color, 2f))
            using (Brush brush = new SolidBrush(color))
            {
                switch (symbol)
                {
                    case Symbol.Cross:
                        path.AddLine(2, 2, 12, 12);
                        // Starting a new figure keeps the two strokes apart, so the path does not
                        // join the end of one to the start of the next.
                        path.StartFigure();
                        path.AddLine(2, 12, 12, 2);
                        break;
                    case Symbol.Triangle:
                        path.AddPolygon(new[] { new Point(7, 1), new Point(13, 12), new Point(1, 12) });
                        break;
                    case Symbol.Target:
                        path.AddEllipse(2, 2, 10, 10);
                        path.StartFigure();
                        path.AddLine(7, 0, 7, 14);
                        path.StartFigure();
                        path.AddLine(0, 7, 14, 7);
                        break;
                    case Symbol.Flag:
                        path.AddLine(3, 14, 3, 1);
                        path.StartFigure();
                        path.AddPolygon(new[] { new Point(3, 1), new Point(13, 4), new Point(3, 8) });
                        break;
                    case Symbol.Circle:
                        path.AddEllipse(2, 2, 10, 10);
                        break;
                    case Symbol.Square:
                        path.AddRectangle(new Rectangle(2, 2, 10, 10));
                        break;
                    case Symbol.Diamond:
                        path.AddPolygon(new[] { new Point(7, 1), new Point(13, 7), new Point(7, 13), new Point(1, 7) });
                        break;
                    case Symbol.Bar:
                        path.AddRectangle(new Rectangle(1, 5, 12, 4));
                        break;
                }
                // The fill goes first, then the 2-pixel outline lies over its edge.
                if (filled)
                    g.FillPath(brush, path);
                g.DrawPath(pen, path);
                icon = Icon.FromHandle(bitmap.GetHicon());
            }
            // Only the first request for a key draws its icon.
            m_icons[key] = icon;
            return icon;
        }
    }
    #endregion
}
