namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// The map colours the program can set.
    /// </summary>
    public enum GCMapColorTypes
    {
        Background,
        SelectableDrawElement,
        DesignCutPoint,
        DesignCutLine,
        DesignCutPolygon,
        DesignFillPoint,
        DesignFillLine,
        DesignFillPolygon,
        DesignStationPlaneOrFillPoint,
        PreviewDesign,
        ObsoleteDesign
    }
}
