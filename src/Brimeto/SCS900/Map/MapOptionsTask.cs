/*
 * Shows the map display options as a panel of check boxes, a contour interval field and two combo
 * boxes, each seeded from a MapOptionArgs parameter. It then writes the user's choices back into
 * those same parameters when the panel is validated. OnCreatePanel must run before OnValidateData,
 * because it stores the check box ids and controls in the fields that validation reads back. The
 * electronic bubble and check flags options are created and read under the same receiver and build
 * checks. After saving, the code cancels drawing on the alignment map held in the workflow args.
 * OnAction then offers tilt sensor calibration if the bubble is shown and its calibration has
 * expired.
 */
using System;
using System.Windows.Forms;

using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Map;

using Brimeto.SCS900.UI;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.Workflow;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Driver.Instrument;
using Brimeto.SCS900.Driver.GPS;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Map display options task; MapOptionTaskBase calls its OnCreatePanel, OnValidateData and
    /// OnAction overrides.
    /// </summary>
    internal class MapOptionsTask : MapOptionTaskBase
    {
        /*
		 * Initializes a new instance of the class.
		 */
        public MapOptionsTask(IWorkflowArgs e)
            : base(e)
        { }

        public override NLSmartString TaskName { get { return Brimeto.SCS900.Resources.SCS900Strings.Task_MapDisplayOpt1; } }

        /// <summary>
        /// Builds the panel top to bottom: map item check boxes, a divider, the contours group with
        /// its interval field, another divider, then the two combo boxes; each control starts from
        /// its current parameter value, and the method always returns true.
        /// </summary>
        protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
        {
            // AddCheckBoxItem returns an int id per check box, kept in a field because IsChecked
            // in OnValidateData needs that same id.
            this.mapItemsGroup = UIFactory.CreateCheckBoxGroupControl();
            panel.AddControl(this.mapItemsGroup);

            this.designMapItem = AddCheckBoxItem(SCS900Strings.Lbl_DesignName, MapOptionArgs.ShowDesignMap.BoolValue, UIFactory, mapItemsGroup);
            this.siteMapItem = AddCheckBoxItem(SCS900Strings.Item_SiteMap, MapOptionArgs.ShowSiteMap.BoolValue, UIFactory, mapItemsGroup);
            this.guideArrowItem = AddCheckBoxItem(SCS900Strings.Item_GuideArrow, MapOptionArgs.ShowGuideArrow.BoolValue, UIFactory, mapItemsGroup);
            this.stakeoutFlagsItem = AddCheckBoxItem(SCS900Strings.Item_StakeoutFlags, MapOptionArgs.ShowStakeoutFlags.BoolValue, UIFactory, mapItemsGroup);
            this.roadwayItem = AddCheckBoxItem(SCS900Strings.Item_Roadway, MapOptionArgs.ShowRoadway.BoolValue, UIFactory, mapItemsGroup);
            this.crossSectionLinesItem = AddCheckBoxItem(SCS900Strings.Item_CrossSectionLines, MapOptionArgs.ShowCrossSectionLine.BoolValue, UIFactory, mapItemsGroup);
            this.crossSectionSlopesItem = AddCheckBoxItem(SCS900Strings.Item_DisplayCrossSectionSlopes, MapOptionArgs.ShowCrossSectionSlope.BoolValue, UIFactory, mapItemsGroup);
            this.lightBarItem = AddCheckBoxItem(SCS900Strings.Item_Lightbar, MapOptionArgs.ShowLightBar.BoolValue, UIFactory, mapItemsGroup);
            this.lightBarSoundItem = AddCheckBoxItem(SCS900Strings.Item_Lightbar_Sound, MapOptionArgs.PlayLightBar.BoolValue, UIFactory, mapItemsGroup);
            // The bubble option is added only for receivers that support it; OnValidateData and
            // OnAction repeat this check so eBubbleItem is read only when it was set.
            if (GPSInterface.TheReceivers.DoesReceiverSupportElectronicBubble())
            {
                this.eBubbleItem = AddCheckBoxItem(SCS900Strings.Item_eBubbleMapOption, MapOptionArgs.ShowEbubble.BoolValue, UIFactory, mapItemsGroup);
            }
            // Check flags exist only in BNA builds; validation uses the same IsBNABuild test
            // before reading checkFlagsItem.
            if (GCDocumentManager.Instance.IsBNABuild)
            { this.checkFlagsItem = AddCheckBoxItem(SCS900Strings.Item_CheckFlags, MapOptionArgs.ShowCheckFlags.BoolValue, UIFactory, mapItemsGroup); }
            IGCBitmapControl divider1 = UIFactory.CreateBitmapControl();
            divider1.SetBitmap(UIFactory.GetWorkflowDividerImage(), false, "divider1");
            // The divider takes the size of its own bitmap so the image is not scaled.
            divider1.Size = divider1.SmartBitmap.Size;
            panel.AddControl(divider1);

            this.contoursGroup = UIFactory.CreateCheckBoxGroupControl();
            this.designContoursItem = this.contoursGroup.AddCheckBox(SCS900Strings.Item_DesignContours);
            panel.AddControl(this.contoursGroup);
            this.contoursGroup.SetChecked(this.designContoursItem, MapOptionArgs.ShowDesignContours.BoolValue);
            this.contourIntervalText = UIFactory.CreateEditableTextControl(true);
            this.contourIntervalText.LabelText = SCS900Strings.Lbl_ContourInterval;
            this.contourIntervalText.ValueWidthType = UIControlWidthType.Narrow;
            // The interval is shown with the NorthingEasting formatter, and OnValidateData parses
            // it with the same formatter, so the displayed text parses back to the same units.
            this.contourIntervalText.ValueText = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.NorthingEasting).ToString(MapOptionArgs.IntervalDesignContours.DoubleValue, false, true);
            // Attaching the interval field to the design contours check box groups the field with
            // that option in the panel.
            this.contoursGroup.AttachControls(this.designContoursItem, new IGCUIControl[] { this.contourIntervalText });

            IGCBitmapControl divider2 = UIFactory.CreateBitmapControl();
            divider2.SetBitmap(UIFactory.GetWorkflowDividerImage(), false, "divider2");
            divider2.Size = divider1.SmartBitmap.Size;
            panel.AddControl(divider2);

            this.stakeoutGuideCombo = UIFactory.CreateComboBoxControl();
            this.stakeoutGuideCombo.LabelText = SCS900Strings.Lbl_StakeoutGuide;
            this.stakeoutGuideCombo.WidthType = UIControlWidthType.Narrow;
            // loopNumber is the item's position in StakeoutGuideObjectTypes, which is the integer
            // stored in StakeoutGuideType; a stored 2 selects the third type in the list.
            Int32 loopNumber = 0;
            //Add stakeout guide object types to combo box
            foreach (MapOptionArgs.StakeoutGuideObjectType guideType in MapOptionArgs.StakeoutGuideObjectType.StakeoutGuideObjectTypes)
            {
                MapOptionArgs.StakeoutGuideObjectType objectTypeItem = guideType as MapOptionArgs.StakeoutGuideObjectType;
                this.stakeoutGuideCombo.AddItem(objectTypeItem);
                // An invalid parameter selects nothing here, leaving the fallback below to choose.
                if (MapOptionArgs.StakeoutGuideType.IsValid)
                {
                    //Highlight current object type selection on combo box
                    if (MapOptionArgs.StakeoutGuideType.IntValue == loopNumber)
                    {
                        stakeoutGuideCombo.SelectedItem = objectTypeItem;
                    }
                }

                loopNumber++;
            }
            //Highlight first option for selection if nothing is selected before
            if (stakeoutGuideCombo.SelectedItem == null)
            {
                // No item matched (the parameter is invalid or past the end of the list), so an
                // Offset guide type is selected.
                stakeoutGuideCombo.SelectedItem = new MapOptionArgs.StakeoutGuideObjectType(StakeoutGuideTypes.Offset);
            }
            panel.AddControl(this.stakeoutGuideCombo);

            this.cutFillPrecisionCombo = UIFactory.CreateComboBoxControl();
            this.cutFillPrecisionCombo.LabelText = SCS900Strings.Lbl_CutFillPrecision;
            this.cutFillPrecisionCombo.WidthType = UIControlWidthType.Narrow;
            {
                // Formats zero with "F0", "F1" and "F2", giving sample texts such as "0", "0.0"
                // and "0.00" in the current culture; an item's index equals its number of decimal
                // places.
                String pt0Text = String.Format("{0:F" + 0.ToString() + "}", 0d);
                String pt1Text = String.Format("{0:F" + 1.ToString() + "}", 0d);
                String pt2Text = String.Format("{0:F" + 2.ToString() + "}", 0d);
                this.cutFillPrecisionCombo.AddItem(NLSmartString.FromFixedText(pt0Text));
                this.cutFillPrecisionCombo.AddItem(NLSmartString.FromFixedText(pt1Text));
                this.cutFillPrecisionCombo.AddItem(NLSmartString.FromFixedText(pt2Text));
                // The stored precision is used directly as the index, so it is expected to be 0, 1
                // or 2.
                this.cutFillPrecisionCombo.SelectedIndex = MapOptionArgs.CutFillPrecision.IntValue;
            }
            panel.AddControl(this.cutFillPrecisionCombo);

            return true;
        }

        /// <summary>
        /// Copies each control back into its parameter and returns true with a null message. On a
        /// bad contour interval it returns false with a message, but the four map flags, check
        /// flags and ShowDesignContours set before that point are already stored, and the settings
        /// after it are not.
        /// </summary>
        protected override bool OnValidateData(out NLSmartString errorMsg)
        {
            errorMsg = null;

            SetBoolParamValue(MapOptionArgs.ShowDesignMap, this.mapItemsGroup.IsChecked(this.designMapItem));
            SetBoolParamValue(MapOptionArgs.ShowSiteMap, this.mapItemsGroup.IsChecked(this.siteMapItem));
            SetBoolParamValue(MapOptionArgs.ShowGuideArrow, this.mapItemsGroup.IsChecked(this.guideArrowItem));
            SetBoolParamValue(MapOptionArgs.ShowStakeoutFlags, this.mapItemsGroup.IsChecked(this.stakeoutFlagsItem));

            if (GCDocumentManager.Instance.IsBNABuild)
            { SetBoolParamValue(MapOptionArgs.ShowCheckFlags, this.mapItemsGroup.IsChecked(this.checkFlagsItem)); }

            //Validate Design Contours Interval
            SetBoolParamValue(MapOptionArgs.ShowDesignContours, this.contoursGroup.IsChecked(this.designContoursItem));
            // The interval text is parsed and checked only when contours are shown; otherwise the
            // stored interval stays as it was.
            if (MapOptionArgs.ShowDesignContours.BoolValue)
            {
                try
                {
                    double newInterval = Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.NorthingEasting).FromString(this.contourIntervalText.ValueText.ToString());
                    // Empty or unparsable text comes back as the missing value marker and is
                    // reported as an empty value.
                    if (NLConstants.IsMissingValue(newInterval))
                    {
                        errorMsg = SCS900Strings.Err_ValueCannotBeEmpty;
                        return false;
                    }
                    // The smallest allowed interval comes from the design surface; with a minimum
                    // of 0.5, an entry of 0.25 is rejected and the message shows the minimum
                    // formatted as a northing/easting value.
                    double minValue = MainMapClass.theShapeObjectDB.GetDesignSurface().GetMinimumContourInterval();
                    if (newInterval < minValue)
                    {
                        errorMsg = SCS900Strings.Err_Contour_Interval_TooSmallFormat(
                            Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.NorthingEasting).ToString(
                            minValue, false, false));
                        return false;
                    }
                    // The interval is stored only after it passes both the empty check and the
                    // minimum check.
                    SetDoubleParamValue(MapOptionArgs.IntervalDesignContours, newInterval);
                }
                catch (Exception ex)
                {
                    // An exception from parsing or from reading the design surface becomes the
                    // error text, so validation fails rather than throwing.
                    errorMsg = NLSmartString.FromFixedText(ex.Message);
                    return false;
                }
            }

            SetBoolParamValue(MapOptionArgs.ShowRoadway, this.mapItemsGroup.IsChecked(this.roadwayItem));
            SetBoolParamValue(MapOptionArgs.ShowCrossSectionLine, this.mapItemsGroup.IsChecked(this.crossSectionLinesItem));
            SetBoolParamValue(MapOptionArgs.ShowCrossSectionSlope, this.mapItemsGroup.IsChecked(this.crossSectionSlopesItem));
            SetBoolParamValue(MapOptionArgs.ShowLightBar, this.mapItemsGroup.IsChecked(this.lightBarItem));
            SetBoolParamValue(MapOptionArgs.PlayLightBar, this.mapItemsGroup.IsChecked(this.lightBarSoundItem));
            if (GPSInterface.TheReceivers.DoesReceiverSupportElectronicBubble())
            {
                SetBoolParamValue(MapOptionArgs.ShowEbubble, this.mapItemsGroup.IsChecked(this.eBubbleItem));
            }

            // The combo index is stored as the precision, matching the index-equals-decimals
            // layout built in OnCreatePanel.
            SetIntParamValue(MapOptionArgs.CutFillPrecision, this.cutFillPrecisionCombo.SelectedIndex);

            /*
             *  Save settings of the Stakeout Guide Object Type
             */
            Int32 guideIndex = 0;
            // Finds the selected item's position by reference comparison against the list and
            // stores that position; if no list item is the same object, StakeoutGuideType keeps
            // its old value.
            foreach (MapOptionArgs.StakeoutGuideObjectType guideType in MapOptionArgs.StakeoutGuideObjectType.StakeoutGuideObjectTypes)
            {
                if ((object)guideType == (object)(this.stakeoutGuideCombo.SelectedItem as MapOptionArgs.StakeoutGuideObjectType))
                {
                    SetIntParamValue(MapOptionArgs.StakeoutGuideType, guideIndex);
                    break;
                }
                guideIndex++;
            }

            // The alignment map is fetched from the workflow args by its id, and its current
            // drawing is cancelled once the new options are stored.
            IGCAlignmentBasedMap map = base.Args.GetData(MapBasePanelWorkflow.GCAlignmentBasedMapID) as IGCAlignmentBasedMap;
            map.CancelDrawing();

            return true;
        }

        /// <summary>
        /// Acts only when the receiver supports the bubble and the user left it shown; an expired
        /// calibration brings up an OK/Cancel caution before anything runs, and the method always
        /// returns true.
        /// </summary>
        protected override bool OnAction()
        {
            //Electronic Bubble calibration
            if (GPSInterface.TheReceivers.DoesReceiverSupportElectronicBubble())
            {
                if (MapOptionArgs.ShowEbubble.BoolValue)
                {
                    if (GPSInterface.TheReceivers.TiltState.IsEbubbleCalibrationExpired())
                    {
                        MessageBoxResultType result = ShowMessageBox(SCS900Strings.Msg_GnssTiltSensorRequiresCalib, MessageBoxType.OkCancelSpecialCaution);
                        if (result == MessageBoxResultType.Ok)
                        {
                            // OK starts the GNSS e-bubble calibration workflow, passing the
                            // document's task logger under the "TaskLogger" key.
                            IWorkflow workflow = WorkflowManager.Instance.CreateWorkflow((WORKFLOW_TYPE)GC_WorkflowType.GNSSEBubbleCalibration);
                            workflow.Args.SetData("TaskLogger", GCDocumentManager.Instance.TaskLogger);
                            ExecuteWorkflow(workflow);
                        }
                        else
                        {
                            // Cancel leaves calibration undone and sets the receiver's calibration
                            // flag to false through UpdateEbubleCalibrationFlag.
                            GPSInterface.TheReceivers.TiltState.UpdateEbubleCalibrationFlag(false);
                        }
                    }
                    GPSInterface.TheReceivers.TiltState.IsEbubbleCalibrationExpired();
                }
            }

            return true;
        }

        #region Members
        /// <summary>
        /// Each int field below holds the id that its check box group returned when the box was
        /// added; IsChecked and SetChecked take these ids.
        /// </summary>
        private int guideArrowItem;

        private int siteMapItem;

        private int stakeoutFlagsItem;

        private int designMapItem;

        private int designContoursItem;

        private int roadwayItem;

        private int crossSectionLinesItem;

        private int crossSectionSlopesItem;

        private int lightBarItem;

        private int lightBarSoundItem;
        private int eBubbleItem;

        /// <summary>
        /// Holds all the map item check boxes apart from design contours.
        /// </summary>
        private IGCCheckBoxGroupControl mapItemsGroup;

        /// <summary>
        /// Holds only the design contours check box, with the interval field attached to it.
        /// </summary>
        private IGCCheckBoxGroupControl contoursGroup;

        private IGCEditableTextControl contourIntervalText;

        /// <summary>
        /// Items are StakeoutGuideObjectType entries, in the order of StakeoutGuideObjectTypes.
        /// </summary>
        private IGCComboBoxControl stakeoutGuideCombo;
        /// <summary>
        /// The selected index is the number of decimal places for cut and fill values.
        /// </summary>
        private IGCComboBoxControl cutFillPrecisionCombo;

        /// <summary>
        /// Set only in BNA builds, under the same test as the check flags option.
        /// </summary>
        private Int32 checkFlagsItem;

        #endregion
    }
}
