namespace Brimeto.SCS900.Framework.Converter
{
    /// <summary>
    /// The kinds of values a double formatter formats.
    /// </summary>
    public enum DoubleFormatTypes
    {
        Distance,
        NorthingEasting,
        AlignmentItem,
        DFT_NON_LOC_UNIT,
        FullDegree180
    }
}
