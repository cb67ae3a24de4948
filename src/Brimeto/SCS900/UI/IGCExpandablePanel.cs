namespace Brimeto.SCS900.UI
{
    /// <summary>
    /// The panel of a workflow task.
    /// </summary>
    public interface IGCExpandablePanel
    {
        void AddControl(IGCUIControl control);
        bool IsTallPanel { set; }
    }
}
