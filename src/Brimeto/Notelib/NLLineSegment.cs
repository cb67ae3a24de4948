/*
 * A straight segment from V1 to V2 that projects points onto itself, giving a station counted from
 * its start station and an offset positive to the right of travel.
 */
using System;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.Notelib
{
    /// <summary>A straight segment.</summary>
    public class NLLineSegment : SCS900PLineSegment
    {
        public NLLineSegment(NLLocation v1, NLLocation v2)
            : base(v1, v2, SegmentType.Line)
        {
        }

        internal override double Length { get { return V1.Inverse(V2); } }

        internal override NLLocation LocationAt(double distance, out double azimuth)
        {
            V1.Inverse(V2, out azimuth);
            // The azimuth is clockwise from north, so sine gives the east step and cosine the
            // north step; the elevation is missing.
            return new NLLocation(V1.x + distance * Math.Sin(azimuth), V1.y + distance * Math.Cos(azimuth));
        }

        internal override void AddToExtents(NLExtents extents)
        {
            extents.AddPoint(V1);
            extents.AddPoint(V2);
        }

        public override bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected)
        {
            double length = Length;
            // A zero-length segment has no direction to project along.
            if (NLMath.IsZeroDistance(length))
                return NoProjection(out station, out offset, out pointProjected);
            double ux = (V2.x - V1.x) / length;
            double uy = (V2.y - V1.y) / length;
            double dx = location.x - V1.x;
            double dy = location.y - V1.y;
            double along = dx * ux + dy * uy;
            if ((along < 0.0 && !NLMath.IsZeroDistance(along)) || (along > length && !NLMath.IsZeroDistance(along - length)))
                return NoProjection(out station, out offset, out pointProjected);
            // Points within the tolerance past either end snap onto that end.
            along = Math.Max(0.0, Math.Min(length, along));
            station = m_dStartStation + along;
            // The right of travel along (ux, uy) is (uy, -ux).
            offset = dx * uy - dy * ux;
            pointProjected = new NLLocation(V1.x + along * ux, V1.y + along * uy);
            return true;
        }
    }
}
