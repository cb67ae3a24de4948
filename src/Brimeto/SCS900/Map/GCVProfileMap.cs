using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Vertical Profile map to show StationElevation Chart
    /// </summary>
    public class GCVProfileMap : GCMap
    {
        /// <summary>
        /// Provide View mode information
        /// </summary>
        public override eMapViewMode MapMode
        {
            // Reports the station/elevation profile mode; all drawing behaviour comes from the
            // base map.
            get { return eMapViewMode.VerticalProfile; }
        }
    }
}
