/*
 * Parses an ASCII DXF file of alternating group-code and value lines into a NativeDxfFile. ReadDXF
 * gathers the pairs of each record until the next code 0, then passes that record to ReadLayer
 * within TABLES or to ReadEntity within ENTITIES. A POLYLINE stays pending across calls while
 * VERTEX records add points to it. AddPolyline adds it to the file when any other record, or the
 * end of the file, arrives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Notelib;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// Reads an ASCII DXF file: the LAYER table and the LINE, LWPOLYLINE, POLYLINE (with its VERTEX
    /// and SEQEND), POINT, ARC and 3DFACE entities of the ENTITIES section. Other entities, blocks
    /// and polyline bulges are left out.
    /// </summary>
    public class NativeDxfReader : IDisposable
    {
        /// <summary>The callers pass false; the reader has no variants.</summary>
        public NativeDxfReader(bool b)
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>Fills dxfFile; 0 when read, 1 when the file is missing, 2 when it cannot be read as ASCII DXF.</summary>
        public uint ReadDXF(string fileName, NativeDxfFile dxfFile)
        {
            // A missing file returns before anything is read.
            if (!File.Exists(fileName))
                return 1;

            // record holds the non-zero pairs of the current record; recordType is its code-0
            // value, null before the first one.
            List<KeyValuePair<int, string>> record = new List<KeyValuePair<int, string>>();
            string recordType = null;
            string section = null;
            DxfEntityData polyline = null;
            try
            {
                // Entities added before a later parse failure stay in dxfFile, even though 2 is
                // returned.
                string[] lines = File.ReadAllLines(fileName);
                for (int i = 0; i + 1 < lines.Length; i += 2)
                {
                    int code = int.Parse(lines[i].Trim(), CultureInfo.InvariantCulture);
                    string value = lines[i + 1].Trim();
                    if (code != 0)
                    {
                        record.Add(new KeyValuePair<int, string>(code, value));
                        continue;
                    }

                    // A record ends where the next one starts.
                    if (recordType == "SECTION")
                        section = record.Count > 0 ? record[0].Value : null;
                    else if (recordType == "ENDSEC")
                        section = null;
                    else if (recordType == "LAYER" && section == "TABLES")
                        ReadLayer(record, dxfFile);
                    else if (section == "ENTITIES" && recordType != null)
                        polyline = ReadEntity(recordType, record, dxfFile, polyline);
                    // The code 0 value names the next record, such as SECTION or LINE; the final
                    // record, normally EOF, is never dispatched because no code 0 follows it.
                    recordType = value;
                    record.Clear();
                }
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is OverflowException || e is UnauthorizedAccessException)
            {
                return 2;
            }
            // A POLYLINE still pending when the file ends is added here.
            if (polyline != null)
                AddPolyline(polyline, dxfFile);
            return 0;
        }

        private static void ReadLayer(List<KeyValuePair<int, string>> record, NativeDxfFile dxfFile)
        {
            // Pairs before the code 2 name are skipped while layer is null; a later code 2 in the
            // same record switches to another layer.
            NativeDxfLayer layer = null;
            foreach (KeyValuePair<int, string> pair in record)
            {
                if (pair.Key == 2)
                    layer = dxfFile.GetOrAddLayer(pair.Value);
                else if (layer != null && pair.Key == 62)
                {
                    // A negative colour marks a layer that is off.
                    layer.m_iColor = Math.Abs(ToInt(pair.Value));
                    // The |= never clears m_bFrozen. Example: 62 = -5 gives colour 5 and freezes
                    // the layer; 70 = 3 has bit 1 set and also freezes it.
                    layer.m_bFrozen |= ToInt(pair.Value) < 0;
                }
                else if (layer != null && pair.Key == 70)
                    layer.m_bFrozen |= (ToInt(pair.Value) & 1) != 0;
            }
        }

        /// <summary>Adds the entity of a record; returns the POLYLINE still gathering its vertices.</summary>
        private static DxfEntityData ReadEntity(string type, List<KeyValuePair<int, string>> record, NativeDxfFile dxfFile, DxfEntityData polyline)
        {
            // Every entity starts as a POLYLINE on layer 0, so LINE and LWPOLYLINE stay polylines
            // in the switch below.
            DxfEntityData entity = new DxfEntityData { Type = CPDxfRecType.CPDXFREC_POLYLINE };
            string layerName = "0";
            int flags = 0;
            double elevation = 0.0;
            // The points of group codes 10-13, 20-23 and 30-33, and the vertices of a LWPOLYLINE.
            NLLocation[] points = { new NLLocation(0, 0, 0), new NLLocation(0, 0, 0), new NLLocation(0, 0, 0), new NLLocation(0, 0, 0) };
            // vertices gets a new point at each code 10 and takes its y from the next code 20,
            // giving the vertex list of a LWPOLYLINE.
            List<NLLocation> vertices = new List<NLLocation>();
            foreach (KeyValuePair<int, string> pair in record)
            {
                int code = pair.Key;
                if (code == 8)
                    layerName = pair.Value;
                else if (code == 62)
                    entity.Color = ToInt(pair.Value);
                else if (code == 70)
                    flags = ToInt(pair.Value);
                else if (code == 38)
                    elevation = ToDouble(pair.Value);
                else if (code == 40)
                    entity.Radius = ToDouble(pair.Value);
                else if (code == 50)
                    entity.StartAngle = NLMath.DEG2RAD(ToDouble(pair.Value));
                else if (code == 51)
                    entity.EndAngle = NLMath.DEG2RAD(ToDouble(pair.Value));
                else if (code == 1000 && entity.Name.Length == 0)
                    entity.Name = pair.Value;
                else if (code >= 10 && code <= 33 && code % 10 <= 3)
                {
                    double value = ToDouble(pair.Value);
                    // Only codes with last digit 0 to 3 get here, so codes such as 14 or 25 are
                    // ignored; the last digit picks the point and the tens digit the axis, so code
                    // 21 sets points[1].y.
                    NLLocation point = points[code % 10];
                    if (code < 20)
                        point.x = value;
                    else if (code < 30)
                        point.y = value;
                    else
                        point.z = value;
                    if (code == 10)
                        vertices.Add(new NLLocation(value, 0.0, 0.0));
                    else if (code == 20 && vertices.Count > 0)
                        vertices[vertices.Count - 1].y = value;
                }
            }

            // Example: flags 0, 64 or 192 add points[0], while flags 128 does not. A VERTEX with
            // no pending POLYLINE reaches the default case and is dropped.
            if (type == "VERTEX" && polyline != null)
            {
                // Records of a polyface mesh's faces (flag 128 without 64) carry no position.
                if ((flags & 192) != 128)
                    polyline.Vertices.Add(points[0]);
                return polyline;
            }
            // Any other record, SEQEND included, completes the pending polyline before this record
            // is handled.
            if (polyline != null)
                AddPolyline(polyline, dxfFile);

            switch (type)
            {
                case "LINE":
                    entity.Vertices.Add(points[0]);
                    entity.Vertices.Add(points[1]);
                    break;
                case "LWPOLYLINE":
                    // Each vertex takes the code 38 elevation as its z, or 0 when the record has
                    // none.
                    vertices.ForEach(v => v.z = elevation);
                    entity.Vertices = vertices;
                    entity.Closed = (flags & 1) != 0;
                    break;
                case "POLYLINE":
                    entity.Closed = (flags & 1) != 0;
                    break;
                case "POINT":
                    entity.Type = CPDxfRecType.CPDXFREC_POINT;
                    entity.Vertices.Add(points[0]);
                    break;
                // Only the centre is a vertex; the radius and the angles, already in radians, are
                // separate fields.
                case "ARC":
                    entity.Type = CPDxfRecType.CPDXFREC_ARC;
                    entity.Vertices.Add(points[0]);
                    break;
                case "3DFACE":
                    entity.Type = CPDxfRecType.CPDXFREC_3DFACE;
                    entity.Vertices.AddRange(points);
                    break;
                default:
                    return null;
            }
            entity.Layer = dxfFile.GetOrAddLayer(layerName);
            // The POLYLINE is not added yet; AddPolyline gives it extents and a handle once its
            // vertices are in.
            if (type == "POLYLINE")
                return entity;
            if (entity.Type == CPDxfRecType.CPDXFREC_POLYLINE)
                AddPolyline(entity, dxfFile);
            else
                dxfFile.AddEntity(entity);
            return null;
        }

        /// <summary>Adds a polyline; a closed one gets its first vertex again at the end.</summary>
        private static void AddPolyline(DxfEntityData polyline, NativeDxfFile dxfFile)
        {
            List<NLLocation> vertices = polyline.Vertices;
            // Example: a closed square of four distinct vertices gets a fifth, a new copy of the
            // first; one already ending on its first vertex is unchanged.
            if (polyline.Closed && vertices.Count > 1 && !NLLocation.IsEqual(vertices[0], vertices[vertices.Count - 1]))
                vertices.Add(new NLLocation(vertices[0].x, vertices[0].y, vertices[0].z));
            dxfFile.AddEntity(polyline);
        }

        private static int ToInt(string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// NumberStyles.Float accepts a sign, a '.' decimal point and an exponent such as 1.5E+3.
        /// </summary>
        private static double ToDouble(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
