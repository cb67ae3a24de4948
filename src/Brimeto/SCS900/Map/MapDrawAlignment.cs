/*
 * Holds an alignment's polyline shape plus initially empty public collections that callers fill
 * directly.
 */
using System.Collections.Generic;
using Brimeto.Notelib;

using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Map
{
    public class MapDrawAlignment
    {
        public SCS900Polyline AlignmentShape;
        /// <summary>
        /// Keyed by exact double stations, so lookups need the identical stored value; Add throws
        /// on a duplicate station.
        /// </summary>
        public Dictionary<double, NLLocation> MapStationToLocation = new Dictionary<double, NLLocation>();
        public List<SCS900Polyline> ListOfCrossSectionLines = new List<SCS900Polyline>();
        public Dictionary<StationPoint, AlignmentPointType> TangentPoints = new Dictionary<StationPoint, AlignmentPointType>();

        /// <summary>
        /// Only stores the given polyline; all collections start empty.
        /// </summary>
        public MapDrawAlignment(SCS900Polyline polyline)
        {
            AlignmentShape = polyline;
        }
    }
}
