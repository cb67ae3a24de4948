namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// What a coverage map shows. Several members are other names of one type.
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
        eDepthCoverage,
        eGradeCoverage
    }
}
