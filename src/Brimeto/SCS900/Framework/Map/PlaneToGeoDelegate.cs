namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Turns plane coordinates (north, east, elevation) into a geodetic position.
    /// </summary>
    public delegate bool PlaneToGeoDelegate(double p0, double p1, double p2, out double p3, out double p4, out double p5);
}
