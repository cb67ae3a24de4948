/*
 * Loads a small job file and builds design surfaces, then checks what the data layer gives back:
 * which points, control points, stakeout points and polylines the job yields, layer visibility, a
 * spatial index, grade interpolation, contours, a cross-section and a cut/fill coverage grid. The
 * surfaces are quadrilaterals made with Surface, and each is chosen so the expected values can be
 * worked out by hand from a plane. Loading a job goes through a temporary file that is deleted as
 * soon as the load returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Map;
using Xunit;

namespace SCS900Map.Tests
{
    public class DataTests
    {
        internal static SCS900ShapeObjectDB LoadJob(out List<string> messages)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[]
            {
                "P1,GND,100,200,10",
                "P2,GND,110,200,11,Measured,Road,L1",
                "P3,EP,120,205,12,,Road,L1",
                "C1,CP,105,201,9,Control",
                "bad,line,x,200,10",
                "",
                "S1,SO,130,210,13,Stakeout,Stake",
                "P4,GND,140,200,10,Survey",
            });
            SCS900ShapeObjectDB db = new SCS900ShapeObjectDB();
            messages = db.LoadJob(file);
            // Deleted straight after loading; the owner document still keeps the temporary file
            // name, which one test checks for.
            File.Delete(file);
            return db;
        }

        internal static DesignSurface Surface(params double[] corners)
        {
            // Corners of a quadrilateral (x, y, z) x 4, split into two triangles on its 0-2 diagonal.
            NLLocation[] c = Enumerable.Range(0, 4).Select(i => new NLLocation(corners[3 * i], corners[3 * i + 1], corners[3 * i + 2])).ToArray();
            return new DesignSurface("test", new[] { new[] { c[0], c[1], c[2] }, new[] { c[0], c[2], c[3] } });
        }

        [Fact]
        public void JobFileGivesPointsLinesLayersAndReportsBadLines()
        {
            List<string> messages;
            SCS900ShapeObjectDB db = LoadJob(out messages);

            Assert.Equal(2, messages.Count);
            Assert.Contains("line 5", messages[0]);
            Assert.Contains("line 8", messages[1]);
            Assert.Equal(new[] { "P1", "P2", "P3" }, db.GetPoints(new NLExtents()).Select(p => p[PointAttributes.Name]));
            Assert.Equal(5, db.GetAllPoints(new NLExtents()).Count());
            IGCPoint control = db.GetControlPoints(new NLExtents()).Single();
            Assert.True(control.IsControlPoint());
            Assert.True(db.GetStakeoutPoints(new NLExtents()).Single().IsStakeoutPoint());
            // Given the coordinates that match, the extents read north 201 to 199 and east 99 to
            // 101, a box around P1 at (100, 200) alone.
            Assert.Equal(new[] { "P1" }, db.GetPoints(new NLExtents(201, 199, 99, 101)).Select(p => p[PointAttributes.Name]));

            IGCPoint p2 = db.GetPoints(new NLExtents()).ElementAt(1);
            Assert.Equal(jobDataGroup.jobMeasuredPoint, p2[PointAttributes.DataGroup]);
            Assert.Equal(jobPointRecType.Shot_Point, ((JOB_POINT_RECORD_TYPE)p2[PointAttributes.RecordType]).ePointRecType);
            Assert.EndsWith(".tmp", ((CsvDocument)p2.OwnerDocument).m_sFileName);

            // P2 and P3 share layer Road and line L1, so they join into one polyline with a single
            // segment from P2 to P3.
            IGCPolyline line = db.GetPolylines().Single();
            Assert.Equal(1, line.SegmentCount);
            Assert.Same(p2, line.GetSegment(0).Point1);
            Assert.Equal("P3", line.GetSegment(0).Point2[PointAttributes.Name]);
            // The point (115, 203) lies about 0.5 from the segment between (110, 200) and (120,
            // 205), inside tolerance 1; (115, 210) lies well outside it.
            Assert.Single(db.SelectPolylines(115, 203, 1, uint.MaxValue));
            Assert.Empty(db.SelectPolylines(115, 210, 1, uint.MaxValue));
            Assert.Empty(db.SelectPolylines(115, 203, 1, 16));

            // Hiding the Road layer hides P2 and its polyline, and the hidden line can no longer
            // be selected; C1 has no layer and stays visible.
            p2.GetLayer().Visible = false;
            Assert.False(p2.IsVisible());
            Assert.False(line.IsVisible());
            Assert.True(control.IsVisible());
            Assert.Empty(db.SelectPolylines(115, 203, 1, uint.MaxValue));

            // The extent spans P1 at east 100 to S1 at east 130 and north 210; the skipped P4 at
            // east 140 does not widen it.
            NLExtents full = db.GetFullExtent();
            Assert.Equal(100, full.Left);
            Assert.Equal(130, full.Right);
            Assert.Equal(210, full.Top);
        }

        [Fact]
        public void SpatialIndexOverTheJobFindsItsPointsInAnExtent()
        {
            List<string> messages;
            SCS900ShapeObjectDB db = LoadJob(out messages);
            GCShapeSpatialIndex index = new GCShapeSpatialIndex(db.GetFullExtent(), 1, 2);
            foreach (IGCPoint point in db.GetAllPoints(new NLExtents()))
            {
                NLExtents extent = new NLExtents();
                extent.AddPoint(point.Location);
                index.Insert(new GCShapeQuadTreeItem { Extent = extent, ShapeObject = point });
            }

            // The box covers east 99 to 111 and north 198 to 202, holding P1, P2 and the control
            // point C1; FindPoints leaves out C1, FindAllPoints keeps it.
            NLExtents query = new NLExtents(202, 198, 99, 111);
            Assert.Equal(new[] { "P1", "P2" }, index.FindPoints(query).Select(p => (string)p[PointAttributes.Name]).OrderBy(n => n));
            Assert.Equal(3, index.FindAllPoints(query).Count());
        }

        [Fact]
        public void GradeIsInterpolatedInTheTriangleUnderThePoint()
        {
            // The first triangle has plane z = 100 + 0.1x + 0.4y, so (7, 2) gives 101.5; the
            // second has z = 100 + 0.3x + 0.2y, so (2, 7) gives 102.
            DesignSurface surface = Surface(0, 0, 100, 10, 0, 101, 10, 10, 105, 0, 10, 102);
            double z = 0;

            Assert.True(surface.GetGradeFromSurface(new NLLocation(7, 2), ref z));
            Assert.Equal(101.5, z, 9);
            Assert.True(surface.GetGradeFromSurface(new NLLocation(2, 7), ref z));
            Assert.Equal(102.0, z, 9);
            // A perpendicular offset of 1 from the plane rises sqrt(1 + 0.1² + 0.4²) = sqrt(1.17)
            // vertically.
            Assert.True(surface.GetGradeFromSurface(new NLLocation(7, 2), SurfaceOffsetType.Perpendicular, 1, ref z));
            Assert.Equal(101.5 + System.Math.Sqrt(1.17), z, 9);

            z = -1;
            // East 11 lies outside the 0 to 10 square, so the call fails and leaves z at -1.
            Assert.False(surface.GetGradeFromSurface(new NLLocation(11, 5), ref z));
            Assert.Equal(-1, z);
        }

        [Fact]
        public void ContoursOfASlopingPlaneRunAcrossItAtEachLevel()
        {
            // The plane is z = x, so each contour runs at x equal to its level, from north 0 to
            // 10, with a total length of 10. Levels come at steps of 2.5 from 2.5 up to 10.
            DesignSurface surface = Surface(0, 0, 0, 10, 0, 10, 10, 10, 10, 0, 10, 0);

            SortedDictionary<double, List<NLLocation[]>> contours = surface.GetContours(2.5);

            Assert.Equal(new[] { 2.5, 5, 7.5, 10 }, contours.Keys);
            foreach (KeyValuePair<double, List<NLLocation[]>> level in contours)
            {
                Assert.All(level.Value.SelectMany(s => s), l => Assert.Equal(level.Key, l.x, 9));
                Assert.Equal(10, level.Value.Sum(s => s[0].Inverse(s[1])), 9);
            }
        }

        [Fact]
        public void CrossSectionRunsOverTheSurfaceAcrossTheAlignment()
        {
            DesignSurface surface = Surface(0, 0, 0, 10, 0, 10, 10, 10, 10, 0, 10, 0);

            // On the plane z = x, the section's ends map to offset -5 at elevation 0 and offset +5
            // at elevation 10, which puts them at east 0 and east 10 on the line through (5, 5).
            // The centre line lies at elevation 5.
            DesignXSection section = new DesignXSection(new NLLocation(5, 5), 0, surface);

            IGCPolyline line = section.GetPolylines(uint.MaxValue).Single();
            Assert.Equal(3, line.PointCount);
            NLLocation first, last;
            section.XSectionPlane.MapPointOntoXSection(line.GetPoint(0).Location, out first);
            section.XSectionPlane.MapPointOntoXSection(line.GetPoint(2).Location, out last);
            Assert.Equal(-5, first.x, 9);
            Assert.Equal(0, first.y, 9);
            Assert.Equal(5, last.x, 9);
            Assert.Equal(10, last.y, 9);
            Assert.Equal(5, section.GetCenterLineLocation().z, 9);
            Assert.Equal(10, section.GetFullXSectionExtents().Top, 9);
        }

        [Fact]
        public void CoverageGridHoldsTheCutFillWhereBothSurfacesAre()
        {
            // Surface a is flat at 100 over the 10 by 10 square; b is z = 99 + 0.1x over 0 to 20,
            // so the shared extent ends at east 10.
            DesignSurface a = Surface(0, 0, 100, 10, 0, 100, 10, 10, 100, 0, 10, 100);
            DesignSurface b = Surface(0, 0, 99, 20, 0, 101, 20, 10, 101, 0, 10, 99);
            CoverageMapManager manager = new CoverageMapManager(null, a, b, null);

            NLExtents extents = manager.GetABSurfaceExtents();
            Assert.Equal(10, extents.Right);
            // The four points sit at 2.5 and 7.5 on each axis, the centres of 5-unit cells over
            // the overlap, and each holds b minus a: 99.25 - 100 = -0.75 at east 2.5, and 99.75 -
            // 100 = -0.25 at east 7.5.
            List<IGCPoint> points = manager.GetPoints(extents, 3, 2, 5);

            Assert.Equal(4, points.Count);
            Assert.Equal(2.5, points[0].Location.x, 9);
            Assert.Equal(7.5, points[0].Location.y, 9);
            Assert.Equal(-0.75, points[0].Location.z, 9);
            Assert.Equal(-0.25, points[3].Location.z, 9);

            double recommended;
            // A grid size of 1 is accepted; 0.01 is rejected, and 0.02 is recommended in its
            // place.
            Assert.True(manager.VerifyGridSize(1, out recommended));
            Assert.False(manager.VerifyGridSize(0.01, out recommended));
            Assert.Equal(0.02, recommended, 9);
        }
    }
}
