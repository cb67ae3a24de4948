/*
 * Builds a panel of map display options: check boxes for the point and measured layers to draw,
 * then a coverage grid check box with a grid size field and a three-way grid type radio group
 * attached to it. OnCreatePanel sets every control from the current map option and measurement
 * settings and keeps each check box id in a field. OnValidateData reads those ids back, writes
 * each control's state into the settings, and checks the grid size when the grid is on. So
 * OnCreatePanel must run before OnValidateData. Once the settings pass, drawing of the map stored
 * under "Map" in the task args is cancelled.
 */
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Converter;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Resources;

/// <summary>
/// Base for map option tasks, giving them a helper that adds a check box whose layout depends on
/// screen orientation.
/// </summary>
internal abstract class MapOptionTaskBase : WorkflowPanelTask
{
#region Utility methods/Actions
  /// <summary>
  /// MapOptionTaskBase: AddCheckBoxItem
  /// </summary>
  protected int AddCheckBoxItem(NLSmartString label, bool isChecked, IGCUIFactory UIFactory, IGCCheckBoxGroupControl panelCheckBox)
  {
    // -1 is only a starting value, because both branches replace it with the id that AddCheckBox
    // returns.
    int nextCheckBoxId = -1;
    bool bPortrait = UIFactory.IsPortrait;

    // In landscape the box is added with the extra argument 50, and in portrait with the
    // one-argument overload; the checked state is set the same way in both.
    if (!bPortrait)
    {
      nextCheckBoxId = panelCheckBox.AddCheckBox(label, 50);
      panelCheckBox.SetChecked(nextCheckBoxId, isChecked);
    }
    else
    {
      nextCheckBoxId = panelCheckBox.AddCheckBox(label);
      panelCheckBox.SetChecked(nextCheckBoxId, isChecked);
    }
    // Callers must keep this id, since IsChecked and SetChecked on the same group need it.
    return nextCheckBoxId;
  }
  #endregion

  public MapOptionTaskBase(IWorkflowArgs e)
    : base(e)
  {
  }
}

class MapDisplayOptionsTask : MapOptionTaskBase
{
  #region UI Elements
  /// <summary>
  /// Ids of boxes in m_panelMapOptions, set in OnCreatePanel and read in OnValidateData.
  /// </summary>
  private int m_nTermsId_PointNames;
  private int m_nTermsId_PointCodes;
  private int m_nTermsId_MeasuredSurface;
  private int m_nTermsId_PointElev;
  private int m_nTermsId_MeasuredFeature;
  private int m_nTermsId_StakeoutPts;
  private int m_nTermsId_ControlPts;
  private int m_nTermsId_PointCF;
  /// <summary>
  /// Set only when IsBNABuild is true, and read only under the same test.
  /// </summary>
  private int m_nTermsId_GridCheckPts;

  private IGCRadioButtonGroupControl m_radioGridChoice;
  private IGCEditableTextControl m_EditGridSizeTextCtrl;
  private IGCCheckBoxGroupControl m_panelGridOptions;
  private IGCCheckBoxGroupControl m_panelMapOptions;

  /// <summary>
  /// A new instance is created on each validation where the surface cut/fill grid type is chosen,
  /// and it is used only to check the grid size.
  /// </summary>
  private IGCCoverageMapManager m_coverageMapManager;
  /// <summary>
  /// Id of the single check box in m_panelGridOptions.
  /// </summary>
  private int m_nTermsId_GridOption;
  #endregion

  /// <summary>
  /// Radio button item that wraps a label, returned by both ToSmartString and ToString.
  /// </summary>
  internal class GridTypeOption : INLFormattableSmartString
  {
    public NLSmartString Text;
    public GridTypeOption(NLSmartString label) : base()
    {
      Text = label;
    }
    NLSmartString INLFormattableSmartString.ToSmartString()
    {
      return this.Text;
    }
    public override string ToString()
    {
      return Text.ToString();
    }
  }
  /// <summary>
  /// Created once by the static constructor. The radio selection is compared with these entries by
  /// reference. Index 0 is cut/fill measured, 1 is cut/fill surfaces and 2 is elevation, and the
  /// checks in both panel methods depend on this order.
  /// </summary>
  internal static GridTypeOption[] GridTypeOptions;
  static MapDisplayOptionsTask()
  {
    GridTypeOption[] arr = new GridTypeOption[3];
    arr[0] = new GridTypeOption(SCS900Strings.Item_GridType_CutFillMeasured);
    arr[1] = new GridTypeOption(SCS900Strings.Item_GridType_CutFillSurfaces);
    arr[2] = new GridTypeOption(SCS900Strings.Item_GridType_Elevation);
    GridTypeOptions = arr;
  }

  public override NLSmartString TaskName
  {
    get
    {
      return SCS900Strings.Task_MapDisplayOptions;
    }
  }
  public MapDisplayOptionsTask(IWorkflowArgs e)
    : base(e)
  {
  }

  protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
  {
    // Timing mark, paired with the closing mark before the return.
    TimingRegistry.Timer.TimeItNow("<>MapOptionTask.OnCreateOverlay");

    m_panelMapOptions = UIFactory.CreateCheckBoxGroupControl();
    panel.AddControl(m_panelMapOptions);
    m_nTermsId_PointNames = AddCheckBoxItem(SCS900Strings.Item_PointNames, MapOptionArgs.ShowPointName.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_PointCodes = AddCheckBoxItem(SCS900Strings.Item_PointCodes, MapOptionArgs.ShowPointCode.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_PointElev = AddCheckBoxItem(SCS900Strings.Item_PointElevations, MapOptionArgs.ShowPointElev.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_PointCF = AddCheckBoxItem(SCS900Strings.Item_PointCutFill, MapOptionArgs.ShowPointCF.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_ControlPts = AddCheckBoxItem(SCS900Strings.Item_ControlPoints, MapOptionArgs.ShowControlPts.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_StakeoutPts = AddCheckBoxItem(SCS900Strings.Item_StakeoutPoints, MapOptionArgs.ShowStakeoutPts.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_MeasuredSurface = AddCheckBoxItem(SCS900Strings.Item_MeasuredSurface, MapOptionArgs.ShowMeasuredSurface.BoolValue, UIFactory, m_panelMapOptions);
    m_nTermsId_MeasuredFeature = AddCheckBoxItem(SCS900Strings.Item_MeasuredFeature, MapOptionArgs.ShowMeasuredFeature.BoolValue, UIFactory, m_panelMapOptions);
    // The check points box exists only in this build type, and OnValidateData makes the same test
    // before reading it.
    if (GCDocumentManager.Instance.IsBNABuild)
    {
      m_nTermsId_GridCheckPts = AddCheckBoxItem(SCS900Strings.Item_CheckPoints, MapOptionArgs.ShowCheckPts.BoolValue, UIFactory, m_panelMapOptions);
    }

    // Divider image between the layer boxes and the grid options, sized to its own bitmap.
    IGCBitmapControl bmpCtrl = UIFactory.CreateBitmapControl();

    bmpCtrl.SetBitmap(UIFactory.GetWorkflowDividerImage(), false, "");
    bmpCtrl.Size = bmpCtrl.SmartBitmap.Size;
    panel.AddControl(bmpCtrl);

    m_panelGridOptions = UIFactory.CreateCheckBoxGroupControl();
    panel.AddControl(m_panelGridOptions);
    // Added directly, not through AddCheckBoxItem, so no orientation-dependent argument is passed.
    m_nTermsId_GridOption = m_panelGridOptions.AddCheckBox(SCS900Strings.Item_CoverageGrid);
    m_panelGridOptions.SetChecked(m_nTermsId_GridOption, MapOptionArgs.ShowGrid.BoolValue);

    m_EditGridSizeTextCtrl = UIFactory.CreateEditableTextControl(true);
    m_EditGridSizeTextCtrl.LabelText = SCS900Strings.Lbl_GridSize;
    m_EditGridSizeTextCtrl.ValueWidthType = UIControlWidthType.Wider;
    // Shows the stored size with its unit. On validation this text is passed back through
    // SetParamValue.
    m_EditGridSizeTextCtrl.ValueText = MeasurementSettingBaseArgs.GridSize.ValueWithUnit;

    m_radioGridChoice = UIFactory.CreateRadioButtonGroupControl();
    m_radioGridChoice.AddRadioButton(GridTypeOptions[0]);
    m_radioGridChoice.AddRadioButton(GridTypeOptions[1]);
    m_radioGridChoice.AddRadioButton(GridTypeOptions[2]);

    // The preselected type follows a priority order. The measured cut/fill flag wins, then the
    // surfaces flag, and otherwise elevation is chosen. For example, if both cut/fill flags are
    // false, elevation is selected whatever ShowElevGrid holds.
    if (MapOptionArgs.ShowCutFillGrid.BoolValue)
    {
      m_radioGridChoice.SelectedItem = GridTypeOptions[0];
    }
    else
    {
      if (MapOptionArgs.ShowCutFillSurfaceGrid.BoolValue)
      {
        m_radioGridChoice.SelectedItem = GridTypeOptions[1];
      }
      else
      {
        m_radioGridChoice.SelectedItem = GridTypeOptions[2];
      }
    }

    // Ties the size field and the radio group to the coverage grid check box.
    m_panelGridOptions.AttachControls(m_nTermsId_GridOption, m_EditGridSizeTextCtrl, m_radioGridChoice);

    TimingRegistry.Timer.TimeItNow("MapOptionTask.OnCreateOverlay>");
    return true;
  }

  /// <summary>
  /// Returns false with errorMsg set when the grid size is missing or too small for the design
  /// surfaces; otherwise it stores all choices and returns true.
  /// </summary>
  protected override bool OnValidateData(out NLSmartString errorMsg)
  {
    TimingRegistry.Timer.TimeItNow("<>MapOptionTask.OnValidateData");


    #region Args
    {
      // The check box states are written before any grid check. If the size check fails, they stay
      // stored.
      errorMsg = null;
      this.SetBoolParamValue(MapOptionArgs.ShowPointName, m_panelMapOptions.IsChecked(m_nTermsId_PointNames));
      this.SetBoolParamValue(MapOptionArgs.ShowPointCode, m_panelMapOptions.IsChecked(m_nTermsId_PointCodes));
      this.SetBoolParamValue(MapOptionArgs.ShowPointElev, m_panelMapOptions.IsChecked(m_nTermsId_PointElev));
      this.SetBoolParamValue(MapOptionArgs.ShowPointCF, m_panelMapOptions.IsChecked(m_nTermsId_PointCF));
      this.SetBoolParamValue(MapOptionArgs.ShowMeasuredSurface, m_panelMapOptions.IsChecked(m_nTermsId_MeasuredSurface));
      this.SetBoolParamValue(MapOptionArgs.ShowMeasuredFeature, m_panelMapOptions.IsChecked(m_nTermsId_MeasuredFeature));
      this.SetBoolParamValue(MapOptionArgs.ShowControlPts, m_panelMapOptions.IsChecked(m_nTermsId_ControlPts));
      this.SetBoolParamValue(MapOptionArgs.ShowStakeoutPts, m_panelMapOptions.IsChecked(m_nTermsId_StakeoutPts));

      // Stored before the grid test below, because that test reads ShowGrid from the setting and
      // not from the control.
      this.SetBoolParamValue(MapOptionArgs.ShowGrid, m_panelGridOptions.IsChecked(m_nTermsId_GridOption));

      if (GCDocumentManager.Instance.IsBNABuild)
      {
        this.SetBoolParamValue(MapOptionArgs.ShowCheckPts, m_panelMapOptions.IsChecked(m_nTermsId_GridCheckPts));
      }

      //Set Grid Size, GridOption:

      if (MapOptionArgs.ShowGrid.BoolValue)
      {
        //validate Grid Size first
        this.SetParamValue(MeasurementSettingBaseArgs.GridSize, m_EditGridSizeTextCtrl.ValueText);
        // The size text is stored first and then its double value is tested. A text that yields
        // the missing-value marker is rejected.
        if (NLConstants.IsMissingValue(MeasurementSettingBaseArgs.GridSize.DoubleValue))
        {
          errorMsg = SCS900Strings.Err_ValueCannotBeEmpty;
          return false;
        }

        // Only the surface cut/fill grid type needs its size checked against the first and second
        // design surfaces.
        if (m_radioGridChoice.SelectedItem == GridTypeOptions[1])
        {
          //validate Grid Size against Design Surface when it's been selected

          // Verify Grid Size for Surface
          m_coverageMapManager = new CoverageMapManager(
                  GCDocumentManager.Instance.Application,
                  MainMapClass.theShapeObjectDB.GetDesignSurface(),
                  MainMapClass.theShapeObjectDB.GetSecondDesignSurface(),
                  MainMapClass.theShapeObjectDB
              );

          double recommendGridSizeInMeter;
          // On failure, VerifyGridSize supplies a recommended size in meters. It is formatted with
          // the distance formatter and placed into the warning text.
          if (!m_coverageMapManager.VerifyGridSize(MeasurementSettingBaseArgs.GridSize.DoubleValue, out recommendGridSizeInMeter))
          {
            errorMsg = SCS900Strings.Warn_MinimumGridSizeFormat(
              NLSmartString.FromFixedText(Formatters.Instance.GetDoubleFormatter(DoubleFormatTypes.Distance).ToString(recommendGridSizeInMeter, false, true).ToString()));
            return false;
          }
        }
      }

      // These three flags are set even when the grid is off. Exactly one of them becomes true,
      // matching the radio selection.
      if (m_radioGridChoice.SelectedItem == GridTypeOptions[0])//GridOption is CutFillMeasured
      {
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillGrid, true);
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillSurfaceGrid, false);
        this.SetBoolParamValue(MapOptionArgs.ShowElevGrid, false);
      }
      else if (m_radioGridChoice.SelectedItem == GridTypeOptions[1])//GridOption is CutFillSurfaces
      {
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillGrid, false);
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillSurfaceGrid, true);
        this.SetBoolParamValue(MapOptionArgs.ShowElevGrid, false);
      }
      else//( GridOption is Elevation)
      {
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillGrid, false);
        this.SetBoolParamValue(MapOptionArgs.ShowCutFillSurfaceGrid, false);
        this.SetBoolParamValue(MapOptionArgs.ShowElevGrid, true);
      }
    }
    #endregion

    #region Wiring
    // Reached only after all checks pass, so drawing is cancelled only once the new settings are
    // stored.
    IGCAlignmentBasedMap map = base.Args.GetData("Map") as IGCAlignmentBasedMap;
    map.CancelDrawing();
    #endregion

    TimingRegistry.Timer.TimeItNow("MapOptionTask.OnValidateData>");

    return true;
  }

  /// <summary>
  /// Nothing is left to do here, because OnValidateData has already stored every setting.
  /// </summary>
  protected override bool OnAction()
  {
    return true;
  }
}
