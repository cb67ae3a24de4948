/*
 * A workflow panel task that builds no panel content, accepts any data and always succeeds its
 * action; its work is the CoverageMapCommand posted with this task as the post command.
 */
using Brimeto.Notelib;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Map;
using Brimeto.SCS900.Framework.Workflow;
using Brimeto.SCS900.Resources;
using Brimeto.SCS900.UI;

internal class TakeMeasurementPanelTask : WorkflowPanelTask
{
    public override NLSmartString TaskName
    {
        get
        {
            return SCS900Strings.Task_TakeMeasurement;
        }
    }

    public TakeMeasurementPanelTask(IWorkflowArgs e)
        : base(e)
    {
        // With PostCommandOnly set, the task's effect comes from the posted command below.
        base.PostCommandOnly = true;
        base.SetPostCommand(new CoverageMapCommand(this));
    }

    protected override bool OnCreatePanel(IGCExpandablePanel panel, IGCUIFactory UIFactory)
    {
        return true;
    }

    protected override bool OnValidateData(out NLSmartString errorMsg)
    {
        errorMsg = null;
        return true;
    }

    protected override bool OnAction()
    {
        return true;
    }
}
