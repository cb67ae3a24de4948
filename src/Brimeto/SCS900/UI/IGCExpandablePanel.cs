namespace Brimeto.SCS900.UI
{
    public interface IGCExpandablePanel
    {
        void AddControl(IGCUIControl control);
        bool IsTallPanel { set; }
    }
}
