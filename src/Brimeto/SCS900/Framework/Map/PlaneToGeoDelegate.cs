namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Turns plane coordinates (north, east, elevation) into a geodetic position.
    /// </summary>
    public delegate bool PlaneToGeoDelegate(double north, double east, double elevation, out double latitude, out double longitude, out double height);
}
