namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>A piece of a clipped arc: its start and end azimuths.</summary>
    public class ArcClipSolution
    {
        public double StartAngle;
        public double EndAngle;
    }
}
