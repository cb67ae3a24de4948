namespace Brimeto.SCS900.Framework.Map
{
    public class ArcClipSolution
    {
        public double StartAngle;
        public double EndAngle;
    }
}
