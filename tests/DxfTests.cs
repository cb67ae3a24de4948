/*
 * Checks the native DXF reader against a small drawing kept as a constant. Read writes the drawing
 * to a temporary file, reads it into a NativeDxfFile and deletes the file. Each test then inspects
 * the layers, extents or entities of that file, some of them through its iterators. Position
 * flattens a location into an x, y, z array so assertions can compare whole points, and All drains
 * a line iterator into a list. Each test reads its own copy, so changes such as unfreezing a layer
 * stay within that test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SCS900DxfUnmanaged;
using Xunit;

namespace SCS900Map.Tests
{
    public class DxfTests
    {
        // Group code and value pairs, separated by spaces: a closed square zone (0..10), a named
        // LINE, a POLYLINE, the upper half of a circle about (25, 20), a point on a frozen layer and
        // a triangular 3DFACE.
        private const string Dxf =
            "0 SECTION 2 TABLES 0 TABLE 2 LAYER 70 2 0 LAYER 2 Roads 70 0 62 1 0 LAYER 2 Hidden 70 1 62 3 0 ENDTAB 0 ENDSEC " +
            "0 SECTION 2 ENTITIES " +
            "0 LWPOLYLINE 8 Zone 90 4 70 1 10 0 20 0 10 10 20 0 10 10 20 10 10 0 20 10 " +
            "0 LINE 8 Roads 10 20 20 0 30 0 11 30 21 0 31 0 1001 APP 1000 CL1 " +
            "0 POLYLINE 8 Roads 66 1 70 0 0 VERTEX 8 Roads 10 20 20 5 30 1 0 VERTEX 8 Roads 10 30 20 5 30 2 0 SEQEND " +
            "0 ARC 8 Roads 10 25 20 20 30 0 40 5 50 0 51 180 " +
            "0 POINT 8 Hidden 10 100 20 100 30 0 " +
            "0 3DFACE 8 Surface 10 0 20 0 30 1 11 1 21 0 31 1 12 0 22 1 32 1 13 0 23 1 33 1 " +
            "0 ENDSEC 0 EOF";

        private static NativeDxfFile Read()
        {
            string fileName = Path.GetTempFileName();
            // Joining with newlines turns the space-separated tokens into one item per line.
            File.WriteAllText(fileName, string.Join("\n", Dxf.Split(' ')));
            NativeDxfFile file = new NativeDxfFile();
            // The tests treat 0 from ReadDXF as success; MissingFileIsNotRead expects a nonzero
            // result for a file that is absent, and the temporary file must stay on disk until
            // this call returns.
            Assert.Equal(0u, new NativeDxfReader(false).ReadDXF(fileName, file));
            File.Delete(fileName);
            return file;
        }

        private static double[] Position(NativeDxfLocation location)
        {
            double x, y, z;
            location.GetPosition(out x, out y, out z);
            return new[] { x, y, z };
        }

        private static List<NativeDxfEntity> All(NativeDxfLineIterator iterator)
        {
            List<NativeDxfEntity> entities = new List<NativeDxfEntity>();
            // Iterate yields null once the iterator is exhausted, which ends the loop; the list
            // keeps the order in which the iterator returned the entities.
            for (NativeDxfEntity entity = iterator.Iterate(); entity != null; entity = iterator.Iterate())
                entities.Add(entity);
            return entities;
        }

        [Fact]
        public void ReadsLayersFromTableAndEntities()
        {
            NativeDxfFile file = Read();
            // Four layers: Roads and Hidden from the LAYER table, plus Zone and Surface, which
            // only appear on entities. Roads holds the LINE, POLYLINE and ARC, giving 3, and
            // Hidden's flags 70 1 in the table are expected to show as frozen.
            Assert.Equal(4, file.GetLayerCount());
            Assert.Equal(new[] { "Roads:3:False", "Hidden:1:True", "Zone:1:False", "Surface:1:False" },
                new[] { 0, 1, 2, 3 }.Select(i => file.GetLayer(i)).Select(l => l.LayerName() + ":" + l.GetEntityCount() + ":" + l.m_bFrozen));
        }

        [Fact]
        public void VisibleExtentsLeaveOutFrozenLayersUntilReset()
        {
            NativeDxfFile file = Read();
            // The visible extents leave out the frozen point at (100, 100). The top of 25 is the
            // arc's highest point, centre y 20 plus radius 5; the right of 30 comes from the line
            // and polyline ends, and the left and bottom of 0 from the zone.
            Assert.Equal(new[] { 0.0, 25.0, 0.0 }, Position(file.GetExtents(true).GetTopLeft()));
            Assert.Equal(new[] { 30.0, 0.0, 0.0 }, Position(file.GetExtents(true).GetBottomRight()));
            // With false the frozen point counts, so the top reaches its y of 100.
            Assert.Equal(100.0, Position(file.GetExtents(false).GetTopLeft())[1]);

            // Unfreezing alone leaves the visible extents as they were, with a top of 25; only
            // after SetEmptyExtents does the next GetExtents(true) take in the point.
            file.GetLayer(1).m_bFrozen = false;
            Assert.Equal(25.0, Position(file.GetExtents(true).GetTopLeft())[1]);
            file.SetEmptyExtents();
            Assert.Equal(100.0, Position(file.GetExtents(true).GetTopLeft())[1]);
        }

        [Fact]
        public void ReadsPolylinesClosedOnesRepeatingTheirFirstVertex()
        {
            // The expected order is zone, LINE, POLYLINE, ARC, 3DFACE, then null: file order
            // without the point on the frozen layer.
            NativeDxfObjectIterator iterator = new NativeDxfObjectIterator(Read(), true);
            iterator.StartIterate();
            // The LINE is read through the polyline wrapper too, so all three are wrapped as
            // NativeDxfPLine over the native pointer of the entity just returned.
            NativeDxfPLine zone = new NativeDxfPLine(NativeDxfEntity.getCPtr(iterator.Iterate()), false);
            NativeDxfPLine line = new NativeDxfPLine(NativeDxfEntity.getCPtr(iterator.Iterate()), false);
            NativeDxfPLine polyline = new NativeDxfPLine(NativeDxfEntity.getCPtr(iterator.Iterate()), false);

            // The closed zone, with flag 70 1, has four vertices in the file but five here; the
            // fifth, at index 4, repeats the first at (0, 0, 0).
            Assert.Equal(5, zone.GetVertexCount());
            Assert.Equal(new[] { 0.0, 0.0, 0.0 }, Position(zone.GetVertexWcsLoc(4)));
            Assert.Equal("", zone.GetName());
            // CL1 is the 1000 string under the LINE's 1001 APP extended data; the zone carries no
            // such data.
            Assert.Equal("CL1", line.GetName());
            // Vertex 1 is the second VERTEX record, with codes 10, 20 and 30 giving (30, 5, 2).
            Assert.Equal(new[] { 30.0, 5.0, 2.0 }, Position(polyline.GetVertexWcsLoc(1)));
            Assert.Equal(CPDxfRecType.CPDXFREC_ARC, iterator.Iterate().GetRecType());
            // The point is on a frozen layer; the face's fourth corner repeats its third.
            Assert.Equal(3, new NativeDxfFace(NativeDxfEntity.getCPtr(iterator.Iterate()), false).GetVertexCount());
            // Null straight after the face shows the point on Hidden was skipped.
            Assert.Null(iterator.Iterate());
        }

        [Fact]
        public void MissingFileIsNotRead()
        {
            // ReadDXF is expected to return nonzero when the file does not exist.
            Assert.NotEqual(0u, new NativeDxfReader(false).ReadDXF(Path.Combine(Path.GetTempPath(), "no-such-file.dxf"), new NativeDxfFile()));
        }

        [Fact]
        public void LineIteratorWithRadiusFindsLinesPassingNear()
        {
            NativeDxfFile file = Read();
            // (25, 26) is 1 above the arc's top at (25, 25), within the radius of 1.5, and every
            // other entity is farther away.
            Assert.Equal(new[] { CPDxfRecType.CPDXFREC_ARC }, All(new NativeDxfLineIterator(file, 25, 26, 1.5, true)).Select(e => e.GetRecType()).ToArray());
            // (25, 4) is 1 below the polyline at y 5 but 4 above the line at y 0, so only the
            // polyline falls within 1.5.
            Assert.Equal(new[] { CPDxfRecType.CPDXFREC_POLYLINE }, All(new NativeDxfLineIterator(file, 25, 4, 1.5, true)).Select(e => e.GetRecType()).ToArray());
            // Near the circle but below the arc, which runs counter-clockwise from 0° to 180°.
            Assert.Empty(All(new NativeDxfLineIterator(file, 25, 16, 1.5, true)));
        }
    }
}
