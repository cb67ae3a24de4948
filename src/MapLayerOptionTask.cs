/*
 * Shows one checkbox per DXF layer of the workflow's map, labelled with the layer name and its
 * entity count, and writes the choices back when the panel is validated. Checkbox positions are
 * matched to layers purely by the order GetDxfLayers returns them, so the panel build, the
 * select-all logic and validation all rely on that order staying the same. A single button toggles
 * all boxes on or off, and its caption tracks whether every box is currently checked. On
 * validation, each layer's ShowLayers flag and frozen state follow its box.
 */
using System;
using SCS900DxfUnmanaged;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.UI;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.Framework.Map;

class MapLayerOptionTask : WorkflowPanelTask
{
    IGCCheckBoxGroupControl layerCheckBox;
    IGCButtonGroupControl layerSelectionButtonGroup;
    GCAlignmentBasedMap map;
    bool allLayersSelected = true;

    public override NLSmartString TaskName
    {
        get
        {
            return SCS900Strings.Task_MapLayerOption;
        }
    }

    public MapLayerOptionTask(IWorkflowArgs e) : base(e) { }

    protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
    {
        TimingRegistry.Timer.TimeItNow("");

        IGCAlignmentBasedMap alignmentMap = Args.GetData("Map") as IGCAlignmentBasedMap;
        // The map is captured only on the first panel build and kept in the field; later builds
        // reuse it.
        if (map == null)
        {
            map = alignmentMap as GCAlignmentBasedMap;
        }

        bool hasLayers = false;
        if (map != null)
        {
            int i = 0;
            foreach (NativeDxfLayer layer in map.GetDxfLayers())
            {
                // Controls are created lazily on the first layer, so a map with no layers gets the
                // info text instead of an empty checkbox group.
                if (hasLayers == false)
                {
                    layerSelectionButtonGroup = UIFactory.CreateButtonGroupControl();
                    // This caption is provisional; the CheckForSelectOrUnselectAll call after the
                    // loop corrects it once the initial check states are known.
                    layerSelectionButtonGroup.AddButton(SCS900Strings.Btn_UnselectAllLayers, delegate(object sender, EventArgs args) { SetLayerCheckBox(); });
                    panel.AddControl(layerSelectionButtonGroup);
                    IGCBitmapControl divider = UIFactory.CreateBitmapControl();
                    divider.SetBitmap(UIFactory.GetWorkflowDividerImage(), false, XorTextTransform.XorChars("", 57695));
                    divider.Size = divider.SmartBitmap.Size;
                    panel.AddControl(divider);
                    hasLayers = true;
                    layerCheckBox = UIFactory.CreateCheckBoxGroupControl(100);
                    layerCheckBox.ItemClick += new ItemClickHandler(OnItemClick);
                    panel.AddControl(layerCheckBox);
                }

                layerCheckBox.AddCheckBox(NLSmartString.FromFixedText(layer.LayerName() + " (" + layer.GetEntityCount() + ")"));
                // The initial state comes from the ShowLayers entry keyed by the layer's name.
                layerCheckBox.SetLastChecked((MapOptionArgs.ShowLayers[layer.LayerName()] as BoolParam).BoolValue);
                i++;
            }
            // For example, 11 layers make the panel tall, while exactly 10 do not.
            panel.IsTallPanel = i > 10;
        }

        if (hasLayers == false)
        {
            IGCStaticTextControl textControl = UIFactory.CreateStaticTextControl();
            textControl.StaticText = SCS900Strings.Info_NoDesignMap;
            textControl.HasBorder = false;
            textControl.TextColor = System.Drawing.Color.Black;
            panel.AddControl(textControl);
        }
        else
        {
            CheckForSelectOrUnselectAll();
        }

        TimingRegistry.Timer.TimeItNow(XorTextTransform.XorChars("", 63475));
        return true;
    }

    #region Private Methods

    /// <summary>
    /// Scans layers in checkbox order and stops at the first unchecked one. For example, with three
    /// layers and the second unchecked, the button reads select-all and allLayersSelected becomes
    /// false.
    /// </summary>
    private void CheckForSelectOrUnselectAll()
    {
        bool allChecked = true;
        int layer_id = 0;
        // Returns before touching the checkbox or button controls when there is no map.
        if (map == null)
        {
            return;
        }

        foreach (NativeDxfLayer layer in map.GetDxfLayers())
        {
            if (!layerCheckBox.IsChecked(layer_id))
            {
                allChecked = false;
                break;
            }
            layer_id++;
        }

        if (allChecked)
        {
            layerSelectionButtonGroup.ChangeButtonText(0, SCS900Strings.Btn_UnselectAllLayers);
            allLayersSelected = true;
        }
        else
        {
            layerSelectionButtonGroup.ChangeButtonText(0, SCS900Strings.Btn_SelectAllLayers);
            allLayersSelected = false;
        }
        RefreshPanelDisplay();
    }

    //select or unselect all layers
    private void SetLayerCheckBox()
    {
        int layer_id = 0;
        if (map != null)
        {
            foreach (NativeDxfLayer layer in map.GetDxfLayers())
            {
                // Each box is set to the opposite of the current flag: if all were selected they
                // are all cleared, otherwise they are all checked.
                layerCheckBox.SetChecked(layer_id, !allLayersSelected);
                layer_id++;
            }
        }
        // Re-evaluating afterwards flips the button caption and the flag to match the new states.
        CheckForSelectOrUnselectAll();
    }
    #endregion

    /// <summary>
    /// Any single box click may complete or break the all-checked state, so the caption is
    /// recomputed.
    /// </summary>
    protected void OnItemClick(int index)
    {
        CheckForSelectOrUnselectAll();
    }

    protected override bool OnValidateData(out NLSmartString errorMsg)
    {
        errorMsg = null;

        int layer_id = 0;
        // Unlike the panel build, this reads the map from the workflow args again rather than
        // using the cached field.
        IGCAlignmentBasedMap alignmentMap = Args.GetData("Map") as IGCAlignmentBasedMap;
        GCAlignmentBasedMap dxfMap = alignmentMap as GCAlignmentBasedMap;

        if (dxfMap != null)
        {
            bool foundOneNotMatching = false;

            foreach (NativeDxfLayer layer in dxfMap.GetDxfLayers())
            {
                BoolParam param = MapOptionArgs.ShowLayers[layer.LayerName()] as BoolParam;
                // The change check compares the stored value before SetBoolParamValue overwrites
                // it, so it detects whether any layer actually changed.
                if (foundOneNotMatching == false && param.BoolValue != layerCheckBox.IsChecked(layer_id))
                {
                    foundOneNotMatching = true;
                }
                SetBoolParamValue(param, layerCheckBox.IsChecked(layer_id));
                // A layer whose box is unchecked is frozen.
                layer.m_bFrozen = !param.BoolValue;
                layer_id++;
            }

            // Extents are reset and the current drawing is cancelled only when at least one
            // layer's visibility changed.
            if (foundOneNotMatching)
            {
                alignmentMap.ResetDxfExtents();
                alignmentMap.CancelDrawing();
            }
        }

        // Validation never fails; errorMsg is always null.
        return true;
    }

    protected override bool OnAction()
    {
        return true;
    }
}
