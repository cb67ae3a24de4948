namespace Brimeto.SCS900.Framework.Map
{
    public static class AlignmentIDs
    {
        public const string ALIGNMENTID_STN_OFFSET = default; // GEN
        public const string ALIGNMENTID_COGO = default; // GEN
        public const string ALIGNMENTID_COVERAGE = default; // GEN
    }
}
