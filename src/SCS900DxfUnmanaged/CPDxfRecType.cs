namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// The kind of a DXF entity. LINE, LWPOLYLINE and POLYLINE entities are all polylines.
    /// </summary>
    public enum CPDxfRecType
    {
        CPDXFREC_POINT = 1,
        CPDXFREC_POLYLINE = 2,
        CPDXFREC_3DFACE = 3,
        CPDXFREC_ARC = 6
    }
}
