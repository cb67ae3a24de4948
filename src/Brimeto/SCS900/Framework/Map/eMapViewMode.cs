namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The views the map manager holds. Several members are other names of one view.
    /// </summary>
    public enum eMapViewMode
    {
        PlanView,
        SCS900MAP_VM_PLANVIEW = PlanView,
        XSectionView,
        XSection = XSectionView,
        VProfileView,
        VerticalProfile = VProfileView,
        FlattenedAlignment
    }
}
