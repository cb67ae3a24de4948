namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Turns a geodetic position (latitude, longitude, height) into plane coordinates.
    /// </summary>
    public delegate bool GeoToPlaneDelegate(double latitude, double longitude, double height, out double north, out double east, out double elevation);
}
