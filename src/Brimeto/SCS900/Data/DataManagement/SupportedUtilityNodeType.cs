namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The kinds of utility nodes.
    /// </summary>
    public enum SupportedUtilityNodeType
    {
        SUNT_MANHOLE,
        SUNT_MANHOLE_LIDLINE,
        SUNT_JUNCTION_BOX,
        SUNT_HEADWALL,
        SUNT_FITTING
    }
}
