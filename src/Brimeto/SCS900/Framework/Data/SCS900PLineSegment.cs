using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A segment of an SCS900Polyline from V1 to V2. Its stations are set by the polyline it
    /// belongs to; offsets are positive to the right of the direction of travel.
    /// </summary>
    public abstract class SCS900PLineSegment : IGCSegment
    {
        public double m_dStartStation;
        public double m_dEndStation;
        public SegmentType m_type;

        private readonly NLLocation m_v1;
        private readonly NLLocation m_v2;

        protected SCS900PLineSegment(NLLocation v1, NLLocation v2, SegmentType type)
        {
            m_v1 = v1;
            m_v2 = v2;
            m_type = type;
        }

        public SegmentType Type { get { return m_type; } }
        public NLLocation V1 { get { return m_v1; } }
        public NLLocation V2 { get { return m_v2; } }

        /// <summary>The length along the segment.</summary>
        internal abstract double Length { get; }

        /// <summary>The location at a distance along the segment from V1, and the azimuth of travel there.</summary>
        internal abstract NLLocation LocationAt(double distance, out double azimuth);

        /// <summary>Widens the extents by the segment.</summary>
        internal abstract void AddToExtents(NLExtents extents);

        /// <summary>
        /// The station and offset of the location projected onto the segment; false, with missing
        /// values, when the projection falls outside the segment.
        /// </summary>
        public abstract bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected);

        /// <summary>Sets the outputs of StationOffsetOfPoint for a location that does not project onto the segment.</summary>
        protected static bool NoProjection(out double station, out double offset, out NLLocation pointProjected)
        {
            station = NLConstants.MissingValue;
            offset = NLConstants.MissingValue;
            pointProjected = NLLocation.GetInvalidLoc();
            return false;
        }

        #region IGCSegment Members
        IGCPoint IGCSegment.Point1 { get { return new SCS900Polyline.Vertex(V1); } }
        IGCPoint IGCSegment.Point2 { get { return new SCS900Polyline.Vertex(V2); } }
        Color IGCSegment.SegmentColor { get { return SCS900Polyline.LineColor; } }
        #endregion
    }
}
