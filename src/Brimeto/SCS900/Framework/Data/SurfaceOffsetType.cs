namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// How an offset from a design surface is measured.
    /// </summary>
    public enum SurfaceOffsetType
    {
        Vertical,
        Perpendicular
    }
}
