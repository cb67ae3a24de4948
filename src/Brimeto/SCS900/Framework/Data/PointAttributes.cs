namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The attributes a shape object is asked for.
    /// </summary>
    public enum PointAttributes
    {
        Name,
        Description,
        DataGroup,
        RecordType,
        Curve
    }
}
