using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Map to support flattent alignment view
    /// </summary>
    public class GCFlattenedMap : GCAlignmentBasedMap
    {
        /// <summary>
        /// Provide ViewMode information
        /// </summary>
        public override eMapViewMode MapMode
        {
            // Reports the flattened alignment mode; behaviour otherwise comes from the
            // alignment-based base map.
            get { return eMapViewMode.FlattenedAlignment; }
        }
    }
}
