/*
 * Gives the map's English texts as fixed smart strings. Each property builds a new NLSmartString
 * on every read, so nothing is cached and two reads return separate objects with the same text.
 * The format methods put their arguments into a text with string.Format and wrap the result the
 * same way, so the final text is fixed once it is built.
 */
using Brimeto.Notelib;

namespace Brimeto.SCS900.Resources
{
    /// <summary>
    /// The texts the map shows, in English. The ...Format members fill in their arguments.
    /// </summary>
    public static class SCS900Strings
    {
        #region Texts
        /// <summary>
        /// This and the next text label the pair of buttons that turn all layers on or off.
        /// </summary>
        public static NLSmartString Btn_SelectAllLayers { get { return NLSmartString.FromFixedText("Select all"); } }
        public static NLSmartString Btn_UnselectAllLayers { get { return NLSmartString.FromFixedText("Unselect all"); } }
        /// <summary>
        /// A validation message for a field left empty.
        /// </summary>
        public static NLSmartString Err_ValueCannotBeEmpty { get { return NLSmartString.FromFixedText("The value cannot be empty."); } }
        public static NLSmartString Info_NoDesignMap { get { return NLSmartString.FromFixedText("No design map is loaded."); } }
        public static NLSmartString Item_CheckFlags { get { return NLSmartString.FromFixedText("Check flags"); } }
        public static NLSmartString Item_CheckPoints { get { return NLSmartString.FromFixedText("Check points"); } }
        public static NLSmartString Item_ControlPoints { get { return NLSmartString.FromFixedText("Control points"); } }
        public static NLSmartString Item_CoverageGrid { get { return NLSmartString.FromFixedText("Coverage grid"); } }
        public static NLSmartString Item_CrossSectionLines { get { return NLSmartString.FromFixedText("Cross-section lines"); } }
        public static NLSmartString Item_DesignContours { get { return NLSmartString.FromFixedText("Design contours"); } }
        public static NLSmartString Item_DisplayCrossSectionSlopes { get { return NLSmartString.FromFixedText("Cross-section slopes"); } }
        public static NLSmartString Item_GridType_CutFillMeasured { get { return NLSmartString.FromFixedText("Cut/fill of measured points"); } }
        public static NLSmartString Item_GridType_CutFillSurfaces { get { return NLSmartString.FromFixedText("Cut/fill between surfaces"); } }
        public static NLSmartString Item_GridType_Elevation { get { return NLSmartString.FromFixedText("Elevation"); } }
        public static NLSmartString Item_GuideArrow { get { return NLSmartString.FromFixedText("Guide arrow"); } }
        public static NLSmartString Item_Lightbar { get { return NLSmartString.FromFixedText("Lightbar"); } }
        public static NLSmartString Item_Lightbar_Sound { get { return NLSmartString.FromFixedText("Lightbar sound"); } }
        public static NLSmartString Item_MeasuredFeature { get { return NLSmartString.FromFixedText("Measured features"); } }
        public static NLSmartString Item_MeasuredSurface { get { return NLSmartString.FromFixedText("Measured surface"); } }
        public static NLSmartString Item_PointCodes { get { return NLSmartString.FromFixedText("Point codes"); } }
        public static NLSmartString Item_PointCutFill { get { return NLSmartString.FromFixedText("Point cut/fill"); } }
        public static NLSmartString Item_PointElevations { get { return NLSmartString.FromFixedText("Point elevations"); } }
        public static NLSmartString Item_PointNames { get { return NLSmartString.FromFixedText("Point names"); } }
        public static NLSmartString Item_Roadway { get { return NLSmartString.FromFixedText("Roadway"); } }
        public static NLSmartString Item_SiteMap { get { return NLSmartString.FromFixedText("Site map"); } }
        public static NLSmartString Item_StakeoutFlags { get { return NLSmartString.FromFixedText("Stakeout flags"); } }
        public static NLSmartString Item_StakeoutPoints { get { return NLSmartString.FromFixedText("Stakeout points"); } }
        public static NLSmartString Item_eBubbleMapOption { get { return NLSmartString.FromFixedText("eBubble"); } }
        public static NLSmartString Lbl_ContourInterval { get { return NLSmartString.FromFixedText("Contour interval"); } }
        public static NLSmartString Lbl_CutFillPrecision { get { return NLSmartString.FromFixedText("Cut/fill precision"); } }
        /// <summary>
        /// One-letter prefixes for cut and fill values, "C" here and "F" below.
        /// </summary>
        public static NLSmartString Lbl_Cut_Abbr { get { return NLSmartString.FromFixedText("C"); } }
        public static NLSmartString Lbl_DesignName { get { return NLSmartString.FromFixedText("Design"); } }
        public static NLSmartString Lbl_Fill_Abbr { get { return NLSmartString.FromFixedText("F"); } }
        public static NLSmartString Lbl_GridSize { get { return NLSmartString.FromFixedText("Grid size"); } }
        /// <summary>
        /// A short "El" label for an elevation value.
        /// </summary>
        public static NLSmartString Lbl_MapElevation { get { return NLSmartString.FromFixedText("El"); } }
        public static NLSmartString Lbl_StakeoutGuide { get { return NLSmartString.FromFixedText("Stakeout guide"); } }
        /// <summary>
        /// Shown while the coverage map is being computed, in the same "..." style as the Wait_
        /// texts.
        /// </summary>
        public static NLSmartString Msg_ComputeCoverageMap { get { return NLSmartString.FromFixedText("Computing the coverage map..."); } }
        public static NLSmartString Msg_GnssTiltSensorRequiresCalib { get { return NLSmartString.FromFixedText("The GNSS tilt sensor needs to be calibrated."); } }
        public static NLSmartString Task_ComputeCoverageMap { get { return NLSmartString.FromFixedText("Compute coverage map"); } }
        /// <summary>
        /// These texts name workflow tasks and their tabs: "Map", "Display", "Layers" and
        /// "Rotation".
        /// </summary>
        public static NLSmartString Task_MapDisplayOpt1 { get { return NLSmartString.FromFixedText("Map"); } }
        public static NLSmartString Task_MapDisplayOptions { get { return NLSmartString.FromFixedText("Display"); } }
        public static NLSmartString Task_MapLayerOption { get { return NLSmartString.FromFixedText("Layers"); } }
        public static NLSmartString Task_MapRotationOptions { get { return NLSmartString.FromFixedText("Rotation"); } }
        public static NLSmartString Task_TakeMeasurement { get { return NLSmartString.FromFixedText("Take measurement"); } }
        public static NLSmartString Wait_GeneratingContours { get { return NLSmartString.FromFixedText("Generating contours..."); } }
        public static NLSmartString Wait_GeneratingXSectionLines { get { return NLSmartString.FromFixedText("Generating cross-section lines..."); } }
        /// <summary>
        /// Asks for a larger grid size when the coverage grid would be too large.
        /// </summary>
        public static NLSmartString Warn_CoverageGridTooLarge { get { return NLSmartString.FromFixedText("The coverage grid is too large. Choose a larger grid size."); } }
        /// <summary>
        /// The title of the map options workflow.
        /// </summary>
        public static NLSmartString Workflow_MapOptions { get { return NLSmartString.FromFixedText("Map options"); } }
        #endregion

        #region Formats
        /// <summary>
        /// Joins a label and a value with a colon and a space; for example, Lbl_GridSize with the
        /// value "1.0" gives "Grid size: 1.0".
        /// </summary>
        public static NLSmartString ValueLabelWithValueFormat(NLSmartString label, NLSmartString value)
        {
            // string.Format turns a null argument into an empty string, so a null value gives
            // "Grid size: " rather than throwing.
            return NLSmartString.FromFixedText(string.Format("{0}: {1}", label, value));
        }

        /// <summary>
        /// Only builds the text around the given value, for example "Use at least 0.5." for "0.5";
        /// no comparison with any minimum happens here.
        /// </summary>
        public static NLSmartString Warn_MinimumGridSizeFormat(NLSmartString value)
        {
            return NLSmartString.FromFixedText(string.Format("The grid size is too small. Use at least {0}.", value));
        }

        /// <summary>
        /// Like the grid size warning, this takes the lowest allowed interval as already formatted
        /// text and checks nothing.
        /// </summary>
        public static NLSmartString Err_Contour_Interval_TooSmallFormat(NLSmartString value)
        {
            return NLSmartString.FromFixedText(string.Format("The contour interval is too small for the design surface. Use at least {0}.", value));
        }
        #endregion
    }
}
