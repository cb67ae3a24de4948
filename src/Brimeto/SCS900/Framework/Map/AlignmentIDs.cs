namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The ids of the alignment shapes a map shows (GCAlignmentBasedMap.SetAlignmentShape).
    /// </summary>
    public static class AlignmentIDs
    {
        /// <summary>The working alignment of station and offset guidance.</summary>
        public const string ALIGNMENTID_STN_OFFSET = "StationOffset";
        /// <summary>The line of a coordinate geometry job.</summary>
        public const string ALIGNMENTID_COGO = "Cogo";
        /// <summary>The alignment of a coverage map.</summary>
        public const string ALIGNMENTID_COVERAGE = "Coverage";
    }
}
