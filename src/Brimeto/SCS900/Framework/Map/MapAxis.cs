namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The axis a map is mirrored about.
    /// </summary>
    public enum MapAxis
    {
        MirrorX
    }
}
