/*
 * Lets the user pick how the map is rotated and stores the choice as an index into
 * MapOptionArgs.m_rotationTypes. The top-level group lists the first two rotation types plus a
 * custom entry; the custom entry carries a nested group with the two station-based bearing
 * options. Building the panel pre-selects items from the stored MapRotationType. Validation maps
 * the selections back to an index.
 */
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.UI;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.Resources;

class MapRotationOptionTask : WorkflowPanelTask
{
    IGCRadioButtonGroupControl rotationOptions;
    IGCRadioButtonGroupControl customBearingOptions;

    public override NLSmartString TaskName
    {
        get
        {
            return SCS900Strings.Task_MapRotationOptions;
        }
    }

    public MapRotationOptionTask(IWorkflowArgs e)
        : base(e)
    {
    }

    #region WorkflowPanelTask implementation

    protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
    {
        rotationOptions = UIFactory.CreateRadioButtonGroupControl();
        panel.AddControl(rotationOptions);

        // build layout
        for (int i = 0; i < 2; i++)
        {
            // Entries 0 and 1 are added directly, and one is pre-selected when the stored value is
            // valid and equals its index.
            rotationOptions.AddRadioButton(MapOptionArgs.m_rotationTypes[i]);

            if (MapOptionArgs.MapRotationType.IsValid && i == MapOptionArgs.MapRotationType.IntValue)
            {
                rotationOptions.SelectedItem = MapOptionArgs.m_rotationTypes[i];
            }
        }
        MapOptionArgs.RotationObjectType customRotation = new MapOptionArgs.RotationObjectType(MapRotationTypes.CustomRotate);
        rotationOptions.AddRadioButton(customRotation);
        
        // When the stored value is invalid or not 0 or 1, nothing was selected above, so the
        // custom entry is selected.
        if (rotationOptions.SelectedItem == null)
        {
            rotationOptions.SelectedItem = customRotation;
        }

        customBearingOptions = UIFactory.CreateRadioButtonGroupControl();

        // add the panel for custom bearing options
        rotationOptions.AttachControls(2, customBearingOptions);
        // Validation only searches indices 2 and 3 of m_rotationTypes for these sub-options, so
        // they must sit at those positions to be recognised.
        customBearingOptions.AddRadioButton(MapOptionArgs.m_rotationTypes[(int)MapRotationTypes.UseStationAsBearing]);

        // add the north rotation option
        customBearingOptions.AddRadioButton(MapOptionArgs.m_rotationTypes[(int)MapRotationTypes.UseStationAsNorthBearing]);

        // select the proper one
        if (MapOptionArgs.MapRotationType.IsValid && (MapOptionArgs.MapRotationType.IntValue == (int)MapRotationTypes.UseStationAsBearing || MapOptionArgs.MapRotationType.IntValue == (int)MapRotationTypes.UseStationAsNorthBearing))
        {
            // The stored value is used directly as the index into m_rotationTypes.
            customBearingOptions.SelectedItem = MapOptionArgs.m_rotationTypes[MapOptionArgs.MapRotationType.IntValue];
        }
        else
        {
            // When the stored value is not a station-based option, the sub-group defaults to
            // UseStationAsBearing.
            customBearingOptions.SelectedItem = MapOptionArgs.m_rotationTypes[(int)MapRotationTypes.UseStationAsBearing];
        }

        return true;
    }

    protected override bool OnValidateData(out NLSmartString errorMsg)
    {
        errorMsg = null;

        // set param
        int i;
        // If a top-level match is found, break leaves i at 0 or 1; if not, the loop runs out with
        // i equal to 2, which signals the custom entry.
        for (i = 0; i < 2; i++)
        {
            if (MapOptionArgs.m_rotationTypes[i] == rotationOptions.SelectedItem as MapOptionArgs.RotationObjectType)
            {
                SetIntParamValue(MapOptionArgs.MapRotationType, i);
                break;
            }
        }
        if (i == 2)
        {
            // user wants to use custom bearings, get which option
            for (; i < 4; i++)
            {
                if (MapOptionArgs.m_rotationTypes[i] == (customBearingOptions.SelectedItem as MapOptionArgs.RotationObjectType))
                {
                    // If neither sub-option matches, the loop ends with i at 4 and MapRotationType
                    // is left unchanged.
                    SetIntParamValue(MapOptionArgs.MapRotationType, i);
                    break;
                }
            }
        }
        // Validation never fails; errorMsg is always null.
        return true;
    }

    protected override bool OnAction()
    {
        return true;
    }

    #endregion
}
