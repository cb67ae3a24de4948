using System;
using System.Collections.Generic;
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    /// <summary>
    /// A line of straight and arc segments joined end to end, with stations counted along it
    /// from StationOrigin. Offsets are positive to the right of the direction of travel; angles
    /// are azimuths.
    /// </summary>
    public class SCS900Polyline : IGCPolyline
    {
        /// <summary>The colour of the line and of its segments.</summary>
        internal static readonly Color LineColor = Color.Black;

        private readonly List<SCS900PLineSegment> m_segments = new List<SCS900PLineSegment>();

        #region Building
        /// <summary>An empty polyline; its stations start at 0.</summary>
        public SCS900Polyline()
        {
        }

        /// <summary>Appends a straight segment from v1 to v2.</summary>
        public void AddLineSegment(NLLocation v1, NLLocation v2)
        {
            Add(new NLLineSegment(v1, v2));
        }

        /// <summary>Appends an arc from v1 to v2 about radiusPoint; bLeft: it turns left (counter-clockwise).</summary>
        public void AddArcSegment(NLLocation v1, NLLocation v2, NLLocation radiusPoint, bool bLeft)
        {
            Add(new NLArcSegment(v1, v2, radiusPoint, bLeft));
        }

        private void Add(SCS900PLineSegment segment)
        {
            segment.m_dStartStation = GetStationEnd();
            segment.m_dEndStation = segment.m_dStartStation + segment.Length;
            m_segments.Add(segment);
        }
        #endregion

        #region Segments and stations
        /// <summary>The station of the first vertex: stations start at 0.</summary>
        public double StationOrigin
        {
            get { return 0.0; }
        }

        /// <summary>Stations always run from the first vertex to the last.</summary>
        public bool IsReversed { get { return false; } }

        public SCS900PLineSegment FirstSegment { get { return m_segments.Count == 0 ? null : m_segments[0]; } }
        public SCS900PLineSegment LastSegment { get { return m_segments.Count == 0 ? null : m_segments[m_segments.Count - 1]; } }

        public double GetStationEnd()
        {
            return m_segments.Count == 0 ? StationOrigin : LastSegment.m_dEndStation;
        }

        public SCS900PLineSegment GetHSegment(int index)
        {
            return m_segments[index];
        }

        public int GetHSegmentCount()
        {
            return m_segments.Count;
        }

        public IEnumerable<SCS900PLineSegment> GetSegments()
        {
            return m_segments;
        }

        /// <summary>The vertices: the start of the first segment, then the end of each.</summary>
        public IEnumerable<NLLocation> GetNodes()
        {
            if (m_segments.Count == 0)
                yield break;
            yield return m_segments[0].V1;
            foreach (SCS900PLineSegment segment in m_segments)
                yield return segment.V2;
        }

        /// <summary>The extent of the segments, arcs with their bulge; empty for an empty polyline.</summary>
        public NLExtents GetExtents()
        {
            NLExtents extents = new NLExtents();
            foreach (SCS900PLineSegment segment in m_segments)
                segment.AddToExtents(extents);
            return extents;
        }
        #endregion

        #region Station and offset
        /// <summary>
        /// Projects the location onto the nearest segment it projects onto. False, with missing
        /// values, when it projects onto none.
        /// </summary>
        public bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected, out SCS900PLineSegment segment)
        {
            segment = null;
            station = offset = NLConstants.MissingValue;
            pointProjected = NLLocation.GetInvalidLoc();
            foreach (SCS900PLineSegment candidate in m_segments)
            {
                double dStation, dOffset;
                NLLocation projected;
                if (candidate.StationOffsetOfPoint(location, out dStation, out dOffset, out projected)
                    && (segment == null || Math.Abs(dOffset) < Math.Abs(offset)))
                {
                    segment = candidate;
                    station = dStation;
                    offset = dOffset;
                    pointProjected = projected;
                }
            }
            return segment != null;
        }

        /// <summary>
        /// Projects the location onto the line that continues the first segment before the start
        /// or the last one past the end (the nearer when both apply). True with a station before
        /// StationOrigin or past the end; false, with missing values, when it lies beside the line.
        /// </summary>
        public bool SeekStationOffsetOfPointPastEnds(NLLocation location, out double station, out double offset, out NLLocation pointProjected)
        {
            station = offset = NLConstants.MissingValue;
            pointProjected = NLLocation.GetInvalidLoc();
            if (m_segments.Count == 0)
                return false;
            double azimuth;
            FirstSegment.LocationAt(0.0, out azimuth);
            ProjectOnTangent(location, FirstSegment.V1, azimuth, StationOrigin, false, ref station, ref offset, ref pointProjected);
            LastSegment.LocationAt(LastSegment.Length, out azimuth);
            ProjectOnTangent(location, LastSegment.V2, azimuth, GetStationEnd(), true, ref station, ref offset, ref pointProjected);
            return pointProjected.IsValid();
        }

        /// <summary>
        /// Takes the projection of the location onto the tangent through an end when it falls on
        /// the outer side of that end and is nearer than the one already found.
        /// </summary>
        private static void ProjectOnTangent(NLLocation location, NLLocation end, double azimuth, double endStation, bool bPastEnd, ref double station, ref double offset, ref NLLocation pointProjected)
        {
            double dx = location.x - end.x;
            double dy = location.y - end.y;
            double along = dx * Math.Sin(azimuth) + dy * Math.Cos(azimuth);
            double across = dx * Math.Cos(azimuth) - dy * Math.Sin(azimuth);
            if ((bPastEnd ? along <= 0.0 : along >= 0.0) || (pointProjected.IsValid() && Math.Abs(across) >= Math.Abs(offset)))
                return;
            station = endStation + along;
            offset = across;
            pointProjected = new NLLocation(end.x + along * Math.Sin(azimuth), end.y + along * Math.Cos(azimuth));
        }

        /// <summary>
        /// The location at a station and the azimuth of travel there; before the start and past
        /// the end the line goes on along the end's direction. Invalid for an empty polyline.
        /// </summary>
        private NLLocation LocationAtStation(double station, out double azimuth)
        {
            azimuth = NLConstants.MissingValue;
            if (m_segments.Count == 0)
                return NLLocation.GetInvalidLoc();
            SCS900PLineSegment segment = m_segments.Find(s => station <= s.m_dEndStation) ?? LastSegment;
            double distance = station - segment.m_dStartStation;
            double along = Math.Max(0.0, Math.Min(segment.Length, distance));
            NLLocation location = segment.LocationAt(along, out azimuth);
            return location.Traverse2D(azimuth, distance - along);
        }

        /// <summary>
        /// locBeforeProj: the location at the station, at the elevation; locAfterProj: that
        /// location moved offset to the right. dDeltaX and dDeltaY are the north and east parts of
        /// the unit vector to the left of the line there (missing for an empty polyline), so that
        /// atan2(dDeltaY, dDeltaX) + π/2 is the azimuth of the line, as the map's alignment
        /// rotation takes it. The flag b does not change the result.
        /// </summary>
        public void GetStationAndOffsetLocations(double station, double offset, double elevation, bool b, out NLLocation locBeforeProj, out NLLocation locAfterProj, out double dDeltaX, out double dDeltaY)
        {
            double azimuth;
            locBeforeProj = LocationAtStation(station, out azimuth);
            if (!locBeforeProj.IsValid())
            {
                locAfterProj = NLLocation.GetInvalidLoc();
                dDeltaX = dDeltaY = NLConstants.MissingValue;
                return;
            }
            locBeforeProj.z = elevation;
            locAfterProj = locBeforeProj.Traverse2D(azimuth + NLMath.PI_DIV_2, offset);
            dDeltaX = Math.Sin(azimuth);
            dDeltaY = -Math.Cos(azimuth);
        }

        /// <summary>
        /// location: the location at the station moved offset to the right; direction: the
        /// azimuth of travel there.
        /// </summary>
        public void Interpolate(double station, ref NLLocation location, ref double offset, ref double direction)
        {
            location = LocationAtStation(station, out direction);
            if (location.IsValid())
                location = location.Traverse2D(direction + NLMath.PI_DIV_2, offset);
        }
        #endregion

        #region IGCPolyline Members
        public IGCLayer GetLayer()
        {
            return null;
        }

        public bool IsVisible()
        {
            return true;
        }

        public object this[PointAttributes attribute] { get { return null; } }
        public NLExtents Boundary { get { return GetExtents(); } }

        public Color GetColor()
        {
            return LineColor;
        }

        /// <summary>The vertex at the index, as GetNodes gives them.</summary>
        public IGCPoint GetPoint(int index)
        {
            return new Vertex(index == 0 ? m_segments[0].V1 : m_segments[index - 1].V2);
        }

        public IGCSegment GetSegment(int index)
        {
            return m_segments[index];
        }

        public int PointCount { get { return m_segments.Count == 0 ? 0 : m_segments.Count + 1; } }
        public int SegmentCount { get { return m_segments.Count; } }

        /// <summary>A vertex of a polyline as a shape point.</summary>
        internal class Vertex : IGCPoint
        {
            private readonly NLLocation m_location;

            public Vertex(NLLocation location)
            {
                m_location = location;
            }

            public NLLocation Location { get { return m_location; } }
            public object this[PointAttributes attribute] { get { return null; } }
            public object OwnerDocument { get { return null; } }

            public IGCLayer GetLayer()
            {
                return null;
            }

            public bool IsVisible()
            {
                return true;
            }

            public bool IsControlPoint()
            {
                return false;
            }

            public bool IsStakeoutPoint()
            {
                return false;
            }
        }
        #endregion
    }
}
