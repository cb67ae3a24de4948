namespace Brimeto.SCS900.Framework.WorkflowArgs
{
    /// <summary>
    /// How the map is turned. The first four are the values of MapOptionArgs.MapRotationType and
    /// indexes of MapOptionArgs.m_rotationTypes; None and eNorthUp are one value, and so are the
    /// alignment rotations and the custom bearing options that choose them.
    /// </summary>
    public enum MapRotationTypes
    {
        None,
        eNorthUp = None,
        GPSTrack,
        AlignmentCW,
        AlignmentCCW,
        UseStationAsBearing = AlignmentCW,
        UseStationAsNorthBearing = AlignmentCCW,
        CustomRotate
    }
}
