namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Turns a geodetic position (latitude, longitude, height) into plane coordinates.
    /// </summary>
    public delegate bool GeoToPlaneDelegate(double p0, double p1, double p2, out double p3, out double p4, out double p5);
}
