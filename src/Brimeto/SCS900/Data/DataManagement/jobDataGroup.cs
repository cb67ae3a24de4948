namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The data group a job point was measured in.
    /// </summary>
    public enum jobDataGroup
    {
        Invalid,
        JD_UNKNOWN,
        jobMeasuredPoint,
        jobShotPoint,
        jobStaticVector,
        jobSwingPoint,
        tbmMeasuredPoints,
        tbmGCSetupPoints,
        tbmGPSSetupPoints,
        tbmLocalSetupPoints,
        JD_DG_GPS_STAKEOUT_BASE,
        JD_DG_GPS_STAKEOUT_ROVER,
        JD_DG_STAKE_FLAG,
        JD_DG_STAKE_IO
    }
}
