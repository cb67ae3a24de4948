/*
 * Arc segment of a polyline built from its center and two end vertices. The radius is the distance
 * from the center to V1, and the start and end azimuths are the directions from the center to V1
 * and V2. Length, point lookup, extents and projection all pass these azimuths and the turn
 * direction to ArcClipper, so they agree on which way the arc runs.
 */
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.Notelib
{
    /// <summary>
    /// An arc from V1 to V2 about RadiusPoint, its radius the distance to V1. Left: it turns
    /// counter-clockwise. V1 at V2 makes it a whole circle.
    /// </summary>
    public class NLArcSegment : SCS900PLineSegment, IGCArcSegment
    {
        private readonly NLLocation m_radiusPoint;
        private readonly bool m_bLeft;

        public NLArcSegment(NLLocation v1, NLLocation v2, NLLocation radiusPoint, bool bLeft)
            : base(v1, v2, SegmentType.Arc)
        {
            m_radiusPoint = radiusPoint;
            m_bLeft = bLeft;
        }

        public bool Left { get { return m_bLeft; } }
        public double Radius { get { return m_radiusPoint.Inverse(V1); } }
        public NLLocation RadiusPoint { get { return m_radiusPoint; } }

        /// <summary>
        /// A left turn runs counter-clockwise, so its azimuths from the center shrink along the
        /// arc.
        /// </summary>
        private ArcDirection Direction { get { return m_bLeft ? ArcDirection.CounterClockwise : ArcDirection.Clockwise; } }

        private double StartAzimuth
        {
            get
            {
                double azimuth;
                m_radiusPoint.Inverse(V1, out azimuth);
                return azimuth;
            }
        }

        private double EndAzimuth
        {
            get
            {
                double azimuth;
                m_radiusPoint.Inverse(V2, out azimuth);
                return azimuth;
            }
        }

        internal override double Length
        {
            get { return Radius * ArcClipper.Sweep(StartAzimuth, EndAzimuth, Direction); }
        }

        internal override NLLocation LocationAt(double distance, out double azimuth)
        {
            double radius = Radius;
            double angle = ArcClipper.AzimuthAt(StartAzimuth, distance / radius, Direction);
            // Travel runs at right angles to the radius: with the point due north of the center
            // (angle 0), a left turn heads west, 0 − π/2 brought to 3π/2, and a right turn heads
            // east, π/2.
            azimuth = NLMath.Mod2PI(m_bLeft ? angle - NLMath.PI_DIV_2 : angle + NLMath.PI_DIV_2);
            NLLocation location = m_radiusPoint.Traverse2D(angle, radius);
            // Rebuilt from x and y alone, so the elevation is missing rather than the center's.
            return new NLLocation(location.x, location.y);
        }

        internal override void AddToExtents(NLExtents extents)
        {
            extents.UnionExtents(new ArcClipper().GetArcExtent(m_radiusPoint, Radius, StartAzimuth, EndAzimuth, Direction));
        }

        public override bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected)
        {
            double azimuth;
            double distance = m_radiusPoint.Inverse(location, out azimuth);
            double radius = Radius;
            // A point on the center has no direction from it, and a zero radius has no arc.
            if (NLMath.IsZeroDistance(distance) || NLMath.IsZeroDistance(radius))
                return NoProjection(out station, out offset, out pointProjected);
            double along = radius * ArcClipper.Along(StartAzimuth, azimuth, Direction);
            // Points past the end by no more than the distance tolerance still project.
            if (along > Length && !NLMath.IsZeroDistance(along - Length))
                return NoProjection(out station, out offset, out pointProjected);
            station = m_dStartStation + along;
            // The center is on the left of a left turn, on the right of a right turn.
            offset = m_bLeft ? distance - radius : radius - distance;
            NLLocation projected = m_radiusPoint.Traverse2D(azimuth, radius);
            pointProjected = new NLLocation(projected.x, projected.y);
            return true;
        }
    }
}
