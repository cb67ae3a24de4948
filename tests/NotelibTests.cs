/*
 * Checks NLExtents and NLLocation geometry with small hand-traced values: shrinking an extent,
 * growing one from empty, intersection and containment with and without tolerance, segment
 * clipping, and distance and azimuth between points.
 */
using System;
using Brimeto.Notelib;
using Xunit;

namespace SCS900Map.Tests
{
    public class NotelibTests
    {
        [Fact]
        public void DeflateExtentsMovesEachSideIn()
        {
            NLExtents extent = new NLExtents(50, 0, 0, 100);
            // Width drops from 100 to 96 and height from 50 to 48, so each side moves in by 2
            // horizontally and by 1 vertically.
            extent.DeflateExtents(2, 1);
            Assert.Equal(96, extent.Width, 9);
            Assert.Equal(48, extent.Height, 9);
        }

        [Fact]
        public void EmptyExtentTakesItsFirstPointAndZoomFullWidensIt()
        {
            NLExtents extent = new NLExtents();
            Assert.True(extent.IsEmpty());
            Assert.Equal(0, extent.Width);
            // The first added point gives a point-sized extent at (10, 20).
            extent.AddPoint(new NLLocation(10, 20));
            Assert.False(extent.IsEmpty());
            Assert.Equal(10, extent.Left);
            Assert.Equal(20, extent.Top);

            // The zero-size extent is given a minimum size and then a border; it ends up 1.25 wide
            // and 1.25 high, still centred on x = 10.
            extent.AdjustMins(1.0, 1.0);
            extent.AdjustBorder(0.125);
            Assert.Equal(1.25, extent.Width, 9);
            Assert.Equal(1.25, extent.Height, 9);
            Assert.Equal(10, (extent.Left + extent.Right) / 2, 9);
        }

        [Fact]
        public void ExtentsThatDoNotMeetIntersectToEmpty()
        {
            NLExtents a = new NLExtents(10, 0, 0, 10);
            NLExtents b = new NLExtents(30, 20, 20, 30);
            Assert.False(a.IsIntersectWith(b));
            Assert.False(a.Contains(b));
            // The squares 0–10 and 20–30 share no area, so intersecting leaves a empty.
            a.Intersect(b);
            Assert.True(a.IsEmpty());

            NLExtents c = new NLExtents(10, 0, 0, 10);
            Assert.True(c.Contains(new NLExtents(10, 5, 5, 10)));
            // x = 10.5 is half a unit right of the edge, so it counts as inside only with the
            // tolerance of 1.0.
            Assert.False(c.IsPointWithinExtents(new NLLocation(10.5, 5)));
            Assert.True(c.IsPointWithinExtents(new NLLocation(10.5, 5), 1.0));
        }

        [Fact]
        public void ClipLineCutsTheSegmentAtTheSides()
        {
            NLExtents extent = new NLExtents(10, 0, 0, 10);
            NLLocation p1 = new NLLocation(-5, 5), p2 = new NLLocation(15, 5);
            // The segment along y = 5 is cut where it crosses x = 0 and x = 10.
            Assert.True(extent.ClipLine(ref p1, ref p2));
            Assert.Equal(0, p1.x, 9);
            Assert.Equal(10, p2.x, 9);

            NLLocation q1 = new NLLocation(-5, 20), q2 = new NLLocation(15, 20);
            // Along y = 20 the segment never enters the 0 to 10 extent, so ClipLine returns false.
            Assert.False(extent.ClipLine(ref q1, ref q2));
        }

        [Fact]
        public void InverseGivesDistanceAndAzimuthClockwiseFromNorth()
        {
            NLLocation origin = new NLLocation(0, 0);
            double azimuth;
            // This is a 3-4-5 triangle, so the distance from the origin to (3, 4) is 5.
            Assert.Equal(5, origin.Inverse(new NLLocation(3, 4)), 9);
            origin.Inverse(new NLLocation(1, 0), out azimuth);
            // Azimuth is measured clockwise from north (+y), so due east is π/2 and due west is
            // 3π/2 rather than −π/2.
            Assert.Equal(Math.PI / 2, azimuth, 9);
            origin.Inverse(new NLLocation(-1, 0), out azimuth);
            Assert.Equal(3 * Math.PI / 2, azimuth, 9);

            Assert.False(NLLocation.GetInvalidLoc().IsValid());
            // A location built from two values is 2D; adding a height makes it 3D.
            Assert.False(new NLLocation(1, 2).Is3d());
            Assert.True(new NLLocation(1, 2, 3).Is3d());
        }
    }
}
