namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// The kinds of key points of an alignment.
    /// </summary>
    public enum AlignmentPointType
    {
        TANGENTPOINT,
        CURVEPOINT,
        PC,
        PI
    }
}
