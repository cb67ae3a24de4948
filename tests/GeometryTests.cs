/*
 * Checks SCS900Polyline station and offset geometry and ArcClipper results against values worked
 * out by hand. Most tests share LineThenArc: 10 units north, then a quarter circle of radius 10
 * about (10, 10), so the whole length is 10 + 5π and stations past 10 fall on the arc. In the
 * expected values, positive offsets lie right of the direction of travel. Angles, as the arc tests
 * show, are bearings measured clockwise from north. Results are compared to nine decimal places.
 */
using System;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Xunit;

namespace SCS900Map.Tests
{
    public class GeometryTests
    {
        /// <summary>North from (0,0) to (0,10), then a right turn about (10,10) to (10,20), heading east.</summary>
        private static SCS900Polyline LineThenArc()
        {
            SCS900Polyline polyline = new SCS900Polyline();
            polyline.AddLineSegment(new NLLocation(0, 0), new NLLocation(0, 10));
            // From (0, 10), west of the centre, to (10, 20), north of it, the arc turns right
            // through a quarter circle; false here goes with that clockwise turn.
            polyline.AddArcSegment(new NLLocation(0, 10), new NLLocation(10, 20), new NLLocation(10, 10), false);
            return polyline;
        }

        [Fact]
        public void PointBesideLineHasStationAlongAndOffsetToTheRight()
        {
            double station, offset;
            NLLocation projected;
            SCS900PLineSegment segment;
            // (3, 4) is level with station 4 on the northbound line and 3 east of it, which is to
            // the right.
            Assert.True(LineThenArc().StationOffsetOfPoint(new NLLocation(3, 4), out station, out offset, out projected, out segment));
            Assert.Equal(4, station, 9);
            Assert.Equal(3, offset, 9);
            Assert.Equal(0, projected.x, 9);
            Assert.Equal(4, projected.y, 9);
            Assert.Equal(SegmentType.Line, segment.Type);
        }

        [Fact]
        public void PointInsideRightTurnIsRightOfTheArc()
        {
            double station, offset;
            NLLocation projected;
            SCS900PLineSegment segment;
            // For the expected station, 5π/2 round the arc, the point must lie north-west of the
            // centre; at 8 from the centre it is 2 inside the radius, which is on the right of a
            // right turn.
            NLLocation location = new NLLocation(10, 10).Traverse2D(1.75 * Math.PI, 8);
            Assert.True(LineThenArc().StationOffsetOfPoint(location, out station, out offset, out projected, out segment));
            Assert.Equal(10 + 10 * Math.PI / 4, station, 9);
            Assert.Equal(2, offset, 9);
            Assert.Equal(SegmentType.Arc, segment.Type);
        }

        [Fact]
        public void PointsPastEitherEndProjectOntoTheEndDirections()
        {
            SCS900Polyline polyline = LineThenArc();
            double station, offset;
            NLLocation projected;
            SCS900PLineSegment segment;
            // StationOffsetOfPoint refuses (1, -5), which is before the start.
            // SeekStationOffsetOfPointPastEnds extends the first direction back, so 5 short of the
            // start gives station -5, and 1 east gives offset 1.
            Assert.False(polyline.StationOffsetOfPoint(new NLLocation(1, -5), out station, out offset, out projected, out segment));
            Assert.True(polyline.SeekStationOffsetOfPointPastEnds(new NLLocation(1, -5), out station, out offset, out projected));
            Assert.Equal(-5, station, 9);
            Assert.Equal(1, offset, 9);
            // The arc ends at (10, 20) heading east. (15, 18) is 5 along that heading, so the
            // station is the end plus 5. It is 2 south, which is right of an eastward heading, and
            // it projects to (15, 20).
            Assert.True(polyline.SeekStationOffsetOfPointPastEnds(new NLLocation(15, 18), out station, out offset, out projected));
            Assert.Equal(polyline.GetStationEnd() + 5, station, 9);
            Assert.Equal(2, offset, 9);
            Assert.Equal(15, projected.x, 9);
            Assert.Equal(20, projected.y, 9);
        }

        [Fact]
        public void InterpolateGivesTheLocationAndDirectionAtAStation()
        {
            NLLocation location = null;
            double offset = 0, direction = 0;
            // Station 10 + 10π/4 is halfway round the arc, at bearing 7π/4 from the centre. The
            // location is therefore (10 − 10√0.5, 10 + 10√0.5), and the heading there is
            // north-east, bearing π/4.
            LineThenArc().Interpolate(10 + 10 * Math.PI / 4, ref location, ref offset, ref direction);
            Assert.Equal(10 - 10 * Math.Sqrt(0.5), location.x, 9);
            Assert.Equal(10 + 10 * Math.Sqrt(0.5), location.y, 9);
            Assert.Equal(Math.PI / 4, direction, 9);
        }

        [Fact]
        public void StationAndOffsetLocationsGoRightAndGiveTheLeftVectorNorthThenEast()
        {
            NLLocation before, after;
            double dDeltaX, dDeltaY;
            // Station 4 is on the line, so the first location is (0, 4). An offset of 2 to the
            // right of a northward heading gives (2, 4).
            LineThenArc().GetStationAndOffsetLocations(4, 2, 7, true, out before, out after, out dDeltaX, out dDeltaY);
            Assert.Equal(0, before.x, 9);
            Assert.Equal(4, before.y, 9);
            Assert.Equal(2, after.x, 9);
            Assert.Equal(4, after.y, 9);
            Assert.Equal(0, dDeltaX, 9);
            Assert.Equal(-1, dDeltaY, 9);
        }

        [Fact]
        public void ArcLeavingTheBoxKeepsTheTwoPiecesInside()
        {
            ArcClipper clipper = new ArcClipper();
            // Clockwise from bearing 0 to π sweeps the eastern half circle, where x =
            // 10·sin(bearing). The cuts at π/6 and 5π/6 are where x reaches 5, and the part
            // bulging out to x = 10 is left outside the box.
            clipper.ClipArcToBox(new NLExtents(20, -20, -20, 5), new NLLocation(0, 0), 10, 0, Math.PI, ArcDirection.Clockwise);
            ArcClipSolution[] solutions = clipper.GetSolutions().ToArray();
            Assert.Equal(2, solutions.Length);
            Assert.Equal(0, solutions[0].StartAngle, 9);
            Assert.Equal(Math.PI / 6, solutions[0].EndAngle, 9);
            Assert.Equal(5 * Math.PI / 6, solutions[1].StartAngle, 9);
            Assert.Equal(Math.PI, solutions[1].EndAngle, 9);
        }

        [Fact]
        public void ArcExtentHoldsTheCompassExtremeItPasses()
        {
            // Clockwise from bearing 7π/4, north-west, to π/4, north-east, the arc passes north,
            // so the top is the full radius 10. Both ends sit at 10·cos(π/4) = 10√0.5, which is
            // the bottom.
            NLExtents extent = new ArcClipper().GetArcExtent(new NLLocation(0, 0), 10, 1.75 * Math.PI, 0.25 * Math.PI, ArcDirection.Clockwise);
            Assert.Equal(10, extent.Top, 9);
            Assert.Equal(10 * Math.Sqrt(0.5), extent.Bottom, 9);
        }
    }
}
