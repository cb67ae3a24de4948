namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The kinds of map objects.
    /// </summary>
    public enum MapObjectType
    {
        POINT,
        LINE,
        POLYLINE,
        ARC,
        TEXT,
        LINE_TEXT,
        INFINITE_LINE,
        CUSTOM
    }
}
