namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The data group a job point was measured in. jobMeasuredPoint and tbmMeasuredPoints are
    /// one group: the coverage command and the coverage layer name it each their own way.
    /// </summary>
    public enum jobDataGroup
    {
        Invalid,
        JD_UNKNOWN,
        jobMeasuredPoint,
        jobShotPoint,
        jobStaticVector,
        jobSwingPoint,
        tbmGCSetupPoints,
        tbmGPSSetupPoints,
        tbmLocalSetupPoints,
        JD_DG_GPS_STAKEOUT_BASE,
        JD_DG_GPS_STAKEOUT_ROVER,
        JD_DG_STAKE_FLAG,
        JD_DG_STAKE_IO,
        tbmMeasuredPoints = jobMeasuredPoint
    }
}
