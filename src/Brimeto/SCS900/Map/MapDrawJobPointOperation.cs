/*
 * Draws one job point on the map. Draw reads the point's data group and record type from its
 * attributes and hands them to DrawJobPoint. DrawJobPoint chooses an icon or a small shape from
 * the stakeout state, the file extension, the utility node type and the zoom, then calls
 * DrawPointText to place name, code, elevation and cut/fill labels beside the marker. The zoom is
 * measured as dWidth and dHeight, the clip extents with the transformer buffer removed. The
 * methods share global settings and option arguments, a static shadow brush, and
 * GetMapTextFontFunc, which must be assigned before any text is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Data;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Data.DataManagement;

namespace Brimeto.SCS900.Map
{
    public class MapDrawJobPointOperation : IGCMapGraphicDrawOperations
    {
        /// <summary>
        /// Shared by every instance and every label. It is created once and not disposed here, and
        /// all point text is painted with it.
        /// </summary>
        private static Brush brShadow = new SolidBrush(MainMapClass.theMaps.LIGHTGRAY);
        protected IGCPoint _point;

        /// <summary>
        /// DrawPointText invokes this without a null check, so it must be set before the first
        /// point is drawn.
        /// </summary>
        public static Func<Font> GetMapTextFontFunc { get; set; }

        public MapDrawJobPointOperation(IGCPoint point)
        {
            _point = point;
        }

        public IGCMapInputHandler InputHandler
        {
            get
            {
                // Returns null because this operation only draws and takes no map input.
                return null;
            }
        }

        public void Draw(IGCMapGraphicDrawer drawer)
        {
            // Hidden points are skipped entirely, so no marker and no text are drawn for them.
            if (!_point.IsVisible())
            {
                return;
            }

            // Outline pen for the fallback shapes. It is disposed once DrawJobPoint returns.
            Pen pen = new Pen(Color.Black);
            jobDataGroup dataGroup = jobDataGroup.JD_UNKNOWN;

            // When the attribute is absent, JD_UNKNOWN is used. Otherwise the stored value is cast
            // directly to the enum.
            if (_point[PointAttributes.DataGroup] != null)
            {
                dataGroup = (jobDataGroup)_point[PointAttributes.DataGroup];
            }

            // The as cast yields null when the attribute is missing or of another type, which
            // triggers the fallback below.
            JOB_POINT_RECORD_TYPE jobRecType = _point[PointAttributes.RecordType] as JOB_POINT_RECORD_TYPE;

            jobPointRecType recType = jobPointRecType.JD_PT_NONE;  // default record type

            if (jobRecType != null)
            {
                recType = (jobPointRecType)jobRecType.ePointRecType;
            }
            else
            {
                // The fallback order is control point, then stakeout point. A point that is
                // neither keeps JD_PT_NONE.
                if (_point.IsControlPoint())
                {
                    recType = jobPointRecType.JD_PT_CENTER;
                }
                else if (_point.IsStakeoutPoint())
                {
                    recType = jobPointRecType.JD_PT_STAKE_IO;
                }
            }

            // Passing false means the light blue check-object marker is never drawn on this path.
            DrawJobPoint(_point, drawer.GetDrawingSurface(), drawer.GetTransformer(), pen, recType, dataGroup, false);
            pen.Dispose();
        }

        /// <summary>
        /// Both out values start as MissingValue and stay so when either location is invalid. Only
        /// the horizontal inverse distance decides the result. The vertical error is filled only
        /// when both locations are 3D and is reported but never compared. For example, with a
        /// tolerance of 0.05 a horizontal error of 0.03 returns true.
        /// </summary>
        public static bool IsStakeoutPointInTolerance(NLLocation designLoc, NLLocation stakeoutPt, out double dHorzError, out double dVertError)
        {
            dHorzError = NLConstants.MissingValue;
            dVertError = NLConstants.MissingValue;
            if (designLoc.IsValid() == false || stakeoutPt.IsValid() == false)
            {
                return false;
            }

            dHorzError = designLoc.Inverse(stakeoutPt);
            if (designLoc.Is3d() && stakeoutPt.Is3d())
            {
                designLoc.VerticalDistance(stakeoutPt, out dVertError);
            }

            // The comparison is strict, so an error exactly equal to the tolerance counts as out
            // of tolerance.
            return dHorzError < StakeoutSettingArgs.HorizontalTolerance.DoubleValue;
        }

        public static void DrawJobPoint(IGCPoint gcPoint, Graphics g, IGCMapTransformer transformer, Pen pen, jobPointRecType recType, jobDataGroup dataGroup, bool enableDrawCheckObjects)
        {
            CsvDocument doc = gcPoint.OwnerDocument as CsvDocument;

            // A point currently being edited is not drawn, and its labels are skipped too.
            if (MainMapClass.theShapeObjectDB.IsChangingPoint(gcPoint))
            {
                return;
            }

            Point p;
            transformer.WorldToDevice(gcPoint.Location, out p);
            NLExtents clipRect = transformer.GetClipRect();
            // Points outside the clip extents return before any icon lookup or text work.
            if (clipRect.IsPointWithinExtents(gcPoint.Location) == false)
            {
                return;
            }

            // This removes the buffer margin on both sides. For example, a clip width of 300 with
            // a buffer of 0.25 gives 300 / 1.5 = 200. Below 100 in both dimensions, icons are
            // drawn; above 150 in either, only a tiny mark.
            double dWidth = clipRect.Width / (1 + 2 * transformer.GetBuffer());
            double dHeight = clipRect.Height / (1 + 2 * transformer.GetBuffer());

            // This is the default icon. A true Curve attribute swaps in the curve variant for the
            // same type and group.
            Icon icon = MainMapClass.theGUISettings.GetJobPointIcon(recType, dataGroup);
            Object curve = gcPoint[PointAttributes.Curve];
            if (curve != null)
            {
                if ((bool)curve == true)
                    icon = MainMapClass.theGUISettings.GetJobCurvePointIcon(recType, dataGroup);
            }

            // Set once a tolerance-style flag is chosen. It later stops the solid local GPS icon
            // from replacing that flag.
            bool stakeoutFlagShown = false;

            IEnumerable<IGCPoint> points = MainMapClass.theShapeObjectDB.GetStakeoutPointsForDesignPoint(gcPoint);
            if (points.Count() > 0)
            {
                if (MapOptionArgs.ShowStakeoutFlags.BoolValue == true)
                {
                    // Each iteration overwrites icon, so the last stakeout point in the sequence
                    // decides the final icon. Reference points with the stake-flag subtype set the
                    // stake-flag icon and move on without setting stakeoutFlagShown.
                    foreach (IGCPoint stakeoutPoint in points)
                    {
                        JOB_POINT_RECORD_TYPE stakeoutRecType = null;
                        Object rec = stakeoutPoint[PointAttributes.RecordType];
                        if (rec != null)
                        {
                            stakeoutRecType = (JOB_POINT_RECORD_TYPE)rec;
                        }
                        if (stakeoutRecType != null)
                        {
                            if (stakeoutRecType.ePointRecType == jobPointRecType.JD_PT_REF || stakeoutRecType.ePointRecType == jobPointRecType.JD_PT_REF_54)
                            {
                                if (stakeoutRecType.ePointRecSubType == jobPointSubType.JD_PT_STAKE_FLAG)
                                {
                                    icon = MainMapClass.theGUISettings.GetJobPointIcon(jobPointRecType.JD_PT_REF, jobDataGroup.JD_DG_STAKE_FLAG);
                                    continue;
                                }
                            }
                        }

                        stakeoutFlagShown = true;
                        // The tolerance test uses the design point's last stakeout point rather
                        // than the loop variable, so every non-flag iteration reaches the same
                        // result.
                        if (StakeoutSettingArgs.HorizontalTolerance.IsValid)
                        {
                            double horzError, vertError;
                            bool isInTolerance = MapDrawJobPointOperation.IsStakeoutPointInTolerance(
                                    gcPoint.Location,
                                    MainMapClass.theShapeObjectDB.GetLastStakeoutPointForDesignPoint(gcPoint).Location,
                                    out horzError, out vertError);
                            if (isInTolerance)
                            {
                                icon = MainMapClass.theGUISettings.GetStakeoutInToleranceFlag();
                            }
                            else
                            {
                                icon = MainMapClass.theGUISettings.GetStakeoutOutOfToleranceFlag();
                            }
                        }
                        else
                        {
                            // Without a valid horizontal tolerance, the indeterminate flag is
                            // used.
                            icon = MainMapClass.theGUISettings.GetStakeoutIndeterminateToleranceFlag();
                        }
                    }
                }
                else if (MapOptionArgs.ShowStakeoutPts.BoolValue == false)
                {
                    // done with normal design point as should not show stakeout io
                    return;
                }
            }
            else if (dataGroup == jobDataGroup.JD_DG_STAKE_FLAG && MapOptionArgs.ShowStakeoutPts.BoolValue == false)
            {
                return;
            }
            else if (dataGroup == jobDataGroup.JD_DG_STAKE_IO && MapOptionArgs.ShowStakeoutPts.BoolValue == false)
            {
                return;
            }

            // GPS stakeout base and rover points are never drawn, even when stakeout display is
            // enabled.
            if (dataGroup == jobDataGroup.JD_DG_GPS_STAKEOUT_BASE || dataGroup == jobDataGroup.JD_DG_GPS_STAKEOUT_ROVER)
                return; // do not draw gps base line and rover positions

            // Only the first matching branch draws. Control-center points from files with the
            // local GPS extension get the solid icon unless a stakeout flag was already chosen.
            if (stakeoutFlagShown == false && recType == jobPointRecType.JD_PT_CENTER
                && doc.m_sFileName.ToLower().EndsWith(Strings.ksLocalGPSExt))
            {
                icon = MainMapClass.theGUISettings.GetJobPointSolidIcon(recType, dataGroup);
                // Icons are centred on the device point by subtracting half their size.
                g.DrawIcon(icon, p.X - icon.Width / 2, p.Y - icon.Height / 2);
            }
            else if (gcPoint is IGCUtilityNodePoint && dWidth < 100 && dHeight < 100)
            {
                // At close zoom, utility nodes get a type-specific icon. Types not listed here
                // keep whatever icon was chosen above.
                switch (((IGCUtilityNodePoint)gcPoint).NodeType)
                {
                    case SupportedUtilityNodeType.SUNT_FITTING:
                        icon = MainMapClass.theGUISettings.GetFittingIcon();
                        break;
                    case SupportedUtilityNodeType.SUNT_HEADWALL:
                        icon = MainMapClass.theGUISettings.GetHeadwallIcon();
                        break;
                    case SupportedUtilityNodeType.SUNT_JUNCTION_BOX:
                        icon = MainMapClass.theGUISettings.GetJunctionBoxIcon();
                        break;
                    case SupportedUtilityNodeType.SUNT_MANHOLE:
                    case SupportedUtilityNodeType.SUNT_MANHOLE_LIDLINE:
                        icon = MainMapClass.theGUISettings.GetManholeIcon();
                        break;
                }
                g.DrawIcon(icon, p.X - icon.Width / 2, p.Y - icon.Height / 2);
            }
            else if (enableDrawCheckObjects == true && gcPoint is IGCUtilityNodePoint)
            {
                // The check-object marker is a 4 pixel light blue dot inside a 6 pixel ring drawn
                // 3 pixels wide.
                Brush br = new SolidBrush(MainMapClass.theMaps.LIGHTBLUE);
                // A copy is made so that the caller's pen width is left unchanged.
                Pen pen2 = new Pen(pen.Color, pen.Width);
                pen2.Width = 3;
                g.FillEllipse(br, p.X - 2, p.Y - 2, 4, 4);
                g.DrawEllipse(pen2, p.X - 3, p.Y - 3, 6, 6);
                pen2.Dispose();
                br.Dispose();
            }
            else if ((recType == jobPointRecType.JD_PT_CENTER && doc.m_sFileName.ToLower().EndsWith(Strings.ksUtilityDesignExt))
                || recType == jobPointRecType.JD_PT_STAKE_IO
                || (MainMapClass.theShapeObjectDB.GetStakeoutPointCountForDesignPoint(gcPoint) > 0 && MapOptionArgs.ShowStakeoutFlags.BoolValue)
                || dWidth < 100 && dHeight < 100)
            {
                // If in work flow managed by utility, draw the icon
                g.DrawIcon(icon, p.X - icon.Width / 2, p.Y - icon.Height / 2);
            }
            else if (dWidth > 150 || dHeight > 150)
            {
                if (MainMapClass.theGUISettings.ShouldEnlargeFonts())
                {
                    // With enlarged fonts, a closed 2 by 2 pixel square outline is drawn instead
                    // of the single short line.
                    Point[] ptsPath = new Point[5];
                    ptsPath[0] = p;
                    ptsPath[1] = p; ptsPath[1].Offset(2, 0);
                    ptsPath[2] = p; ptsPath[2].Offset(2, 2);
                    ptsPath[3] = p; ptsPath[3].Offset(0, 2);
                    ptsPath[4] = p;
                    g.DrawPolygon(pen, ptsPath);
                }
                else
                {
                    // this is fast as opposed next statement
                    g.DrawLine(pen, p.X, p.Y, p.X + 1, p.Y);
                }
            }
            else
            {
                // This covers the middle range, where neither dimension exceeds 150 but they are
                // not both below 100.
                g.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4);
            }

            // Labels are drawn after the marker for every point that gets this far.
            DrawPointText(gcPoint, g, transformer, pen);
        }


        /// <summary>
        /// The clip check and dWidth and dHeight are recomputed here, so this method also works
        /// when called on its own. Labels start 8 pixels above the point and 8 pixels to its right,
        /// and each shown label moves the next one 20 pixels down.
        /// </summary>
        public static void DrawPointText(IGCPoint gcPoint, Graphics g, IGCMapTransformer transformer, Pen pen)
        {
            Point p;
            transformer.WorldToDevice(gcPoint.Location, out p);
            NLExtents clipRect = transformer.GetClipRect();
            if (clipRect.IsPointWithinExtents(gcPoint.Location) == false)
            {
                return;
            }

            double dWidth = clipRect.Width / (1 + 2 * transformer.GetBuffer());
            double dHeight = clipRect.Height / (1 + 2 * transformer.GetBuffer());

            bool bShowAllText = false;

            // bShowAllText is true when zoomed out, and then most labels are suppressed. CE
            // devices switch at 100 rather than 200, so at a width of 150 a CE device hides
            // elevation and cut/fill while a desktop still shows them.
            if (MainMapClass.theGUISettings.IsOnCEDevice())
            {
                bShowAllText = (dWidth > 100) || (dHeight > 100);
            }
            else
            {
                bShowAllText = (dWidth > 200) || (dHeight > 200);
            }

            // Put the text out to the control
            Font font = GetMapTextFontFunc.Invoke();
            int ypos = p.Y - 8;
            int yInc = 20;
            // text is in the tangent plane
            StringFormat fmt = new StringFormat();
            fmt.Alignment = StringAlignment.Near;
            fmt.LineAlignment = StringAlignment.Center;
            fmt.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
            // Control points keep their name and code even when zoomed out. The slot advances when
            // the name is empty, which leaves a blank row.
            if ((bShowAllText == false || gcPoint.IsControlPoint()) && MapOptionArgs.ShowPointName.BoolValue == true)
            {
                string name = gcPoint[PointAttributes.Name] as string;
                if (String.IsNullOrEmpty(name) == false)
                {
                    g.DrawString(name, font, brShadow, p.X + 8, ypos, fmt);
                }
                ypos += yInc;
            }
            if ((bShowAllText == false || gcPoint.IsControlPoint()) && MapOptionArgs.ShowPointCode.BoolValue == true)
            {
                string description = gcPoint[PointAttributes.Description] as string;
                if (String.IsNullOrEmpty(description) == false)
                {
                    g.DrawString(description, font, brShadow, p.X + 8, ypos, fmt);
                }
                ypos += yInc;
            }

            // these aren't highlighted or selected so offset to the right of the node
            if (bShowAllText == false && MapOptionArgs.ShowPointElev.BoolValue == true)
            {
                double z = gcPoint.Location.z;
                string txt = string.Format(MainMapClass.theMaps.ELEVATION_FORMAT, FormatX.FormatElevation(z));
                g.DrawString(txt, font, brShadow, p.X + 8, ypos, fmt);
                ypos += yInc;
            }
            if (bShowAllText == false && MapOptionArgs.ShowPointCF.BoolValue == true)
            {
                double elevation = gcPoint.Location.z;
                double designElevation = NLConstants.MissingValue;
                // When no design elevation is stored for the point, the second design surface is
                // queried with the configured offset type and value if it is loaded; otherwise the
                // primary design surface is queried. A successful result is stored through
                // SetDesignElevation so later redraws reuse it. If nothing yields a value,
                // designElevation stays MissingValue.
                if (MainMapClass.theShapeObjectDB.GetDesignElevation(gcPoint, ref designElevation) == false)
                {
                    if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().IsLoaded())
                    {
                        if (MainMapClass.theShapeObjectDB.GetSecondDesignSurface().GetGradeFromSurface(gcPoint.Location, (SurfaceOffsetType)MeasurementSettingWorkflowArgs.SecondSurfaceOffsetType.IntValue, MeasurementSettingWorkflowArgs.SecondSurfaceOffset.DoubleValue, ref designElevation))
                        {
                            MainMapClass.theShapeObjectDB.SetDesignElevation(gcPoint, designElevation);
                        }
                    }
                    else
                    {
                        if (MainMapClass.theShapeObjectDB.GetDesignSurface().IsLoaded())
                        {
                            if (MainMapClass.theShapeObjectDB.GetDesignSurface().GetGradeFromSurface(gcPoint.Location, ref designElevation))
                            {
                                MainMapClass.theShapeObjectDB.SetDesignElevation(gcPoint, designElevation);
                            }
                        }
                    }
                }
                // A valid result of zero or more uses the cut format. Anything else, including
                // MissingValue, uses the fill format. Both show one more decimal than the
                // CutFillPrecision option.
                double cutFill = NLMath.ComputeCutFill(designElevation, elevation);
                string txt = (cutFill != NLConstants.MissingValue && cutFill >= 0) ? (string.Format(MainMapClass.theMaps.CUT_FORMAT, Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.DFT_NON_LOC_UNIT).ToString(cutFill, false, false, MapOptionArgs.CutFillPrecision.IntValue + 1))) :
                    (string.Format(MainMapClass.theMaps.FILL_FORMAT, Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.DFT_NON_LOC_UNIT).ToString(cutFill, false, false, MapOptionArgs.CutFillPrecision.IntValue + 1)));
                g.DrawString(txt, font, brShadow, p.X + 8, ypos, fmt);
                ypos += yInc;
            }

            // Only the string format is disposed. The font comes from GetMapTextFontFunc and the
            // brush is the shared static one, so neither is disposed here.
            fmt.Dispose();
        }



    }
}
