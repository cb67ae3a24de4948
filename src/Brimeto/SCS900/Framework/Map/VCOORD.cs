namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>A coordinate triple: x east, y north, z up.</summary>
    public struct VCOORD
    {
        public double x;
        public double y;
        public double z;

        public static VCOORD operator +(VCOORD a, VCOORD b)
        {
            VCOORD sum;
            sum.x = a.x + b.x;
            sum.y = a.y + b.y;
            sum.z = a.z + b.z;
            return sum;
        }
    }
}
