namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// What a coverage map shows. Several members are other names of one type; eCutFillSurface
    /// and eDepthCoverage are both the cut/fill between the two design surfaces.
    /// </summary>
    public enum eCoverageType
    {
        eNone,
        eCoverageTypeNone = eNone,
        eCutFill,
        eCutFillCoverage = eCutFill,
        eElevation,
        eElevationCoverage = eElevation,
        eCutFillSurface,
        eDepthCoverage = eCutFillSurface,
        eGradeCoverage
    }
}
