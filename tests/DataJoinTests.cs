using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Notelib;
using Brimeto.SCS900.Data.DataManagement;
using Brimeto.SCS900.Framework.Data;
using Brimeto.SCS900.Framework.Map;
using Xunit;

namespace SCS900Map.Tests
{
    /// <summary>The data's tests that need the DXF reader, the map polylines and SCS900Polyline.</summary>
    public class DataJoinTests
    {
        [Fact]
        public void DesignSurfaceIsTheNetOfTheDxfFaces()
        {
            string file = Path.Combine(Path.GetTempPath(), "datajoin_surface.dxf");
            File.WriteAllText(file, string.Join("\n", "0", "SECTION", "2", "ENTITIES", "0", "3DFACE", "8", "0",
                "10", "0", "20", "0", "30", "100", "11", "10", "21", "0", "31", "101",
                "12", "10", "22", "10", "32", "105", "13", "0", "23", "10", "33", "102",
                "0", "ENDSEC", "0", "EOF", ""));
            List<string> messages = new List<string>();

            DesignSurface surface = DesignSurface.FromDxfFiles(new[] { file }, messages);
            File.Delete(file);

            Assert.Empty(messages);
            Assert.Equal("datajoin_surface", surface.GetDesignName());
            double z = 0;
            Assert.True(surface.GetGradeFromSurface(new NLLocation(2, 7), ref z));
            Assert.Equal(102.0, z, 9);
        }

        [Fact]
        public void ContoursComeAsAMapPolylineALevel()
        {
            DesignSurface surface = DataTests.Surface(0, 0, 0, 10, 0, 10, 10, 10, 10, 0, 10, 0);
            List<IMapPolyLine> polylines = new List<IMapPolyLine>();

            surface.GenerateSurfaceInPlanView(polylines);

            Assert.Equal(10, polylines.Count);
            Assert.All(polylines[4].GetSegments(), s => Assert.Equal(5, s.Location1.x, 9));
        }

        [Fact]
        public void CrossSectionIsTakenAcrossTheAlignmentAtTheStation()
        {
            DesignSurface surface = DataTests.Surface(0, 0, 0, 10, 0, 10, 10, 10, 10, 0, 10, 0);
            SCS900Polyline alignment = new SCS900Polyline();
            alignment.AddLineSegment(new NLLocation(5, 0), new NLLocation(5, 10));

            DesignXSection section = new DesignXSection(alignment, 5, surface);

            Assert.Equal(5, section.GetCenterLineLocation().y, 9);
            NLLocation first;
            section.XSectionPlane.MapPointOntoXSection(section.GetPolylines(uint.MaxValue).Single().GetPoint(0).Location, out first);
            Assert.Equal(-5, first.x, 9);
        }
    }
}
