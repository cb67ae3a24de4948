using System;
using System.Collections.Generic;
using System.Drawing;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Framework.Data
{
    public class SCS900Polyline : IGCPolyline
    {
        /// <summary>An empty polyline; its stations start at 0.</summary>
        public SCS900Polyline()
        {
            throw new NotImplementedException(); // GEN
        }
        /// <summary>Appends a straight segment from v1 to v2.</summary>
        public void AddLineSegment(NLLocation v1, NLLocation v2)
        {
            throw new NotImplementedException(); // GEN
        }
        /// <summary>Appends an arc from v1 to v2 about radiusPoint; bLeft: it turns left (counter-clockwise).</summary>
        public void AddArcSegment(NLLocation v1, NLLocation v2, NLLocation radiusPoint, bool bLeft)
        {
            throw new NotImplementedException(); // GEN
        }
        public IGCLayer GetLayer()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsVisible()
        {
            throw new NotImplementedException(); // GEN
        }
        public object this[PointAttributes attribute] { get { throw new NotImplementedException(); } } // GEN
        public NLExtents Boundary { get { throw new NotImplementedException(); } } // GEN
        public Color GetColor()
        {
            throw new NotImplementedException(); // GEN
        }
        public IGCPoint GetPoint(int index)
        {
            throw new NotImplementedException(); // GEN
        }
        public IGCSegment GetSegment(int index)
        {
            throw new NotImplementedException(); // GEN
        }
        public int PointCount { get { throw new NotImplementedException(); } } // GEN
        public int SegmentCount { get { throw new NotImplementedException(); } } // GEN
        public SCS900PLineSegment FirstSegment { get { throw new NotImplementedException(); } } // GEN
        public SCS900PLineSegment LastSegment { get { throw new NotImplementedException(); } } // GEN
        public NLExtents GetExtents()
        {
            throw new NotImplementedException(); // GEN
        }
        public SCS900PLineSegment GetHSegment(int index)
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetHSegmentCount()
        {
            throw new NotImplementedException(); // GEN
        }
        public IEnumerable<NLLocation> GetNodes()
        {
            throw new NotImplementedException(); // GEN
        }
        public IEnumerable<SCS900PLineSegment> GetSegments()
        {
            throw new NotImplementedException(); // GEN
        }
        public double GetStationEnd()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsReversed { get { throw new NotImplementedException(); } } // GEN
        public double StationOrigin { get { throw new NotImplementedException(); } } // GEN
        public void GetStationAndOffsetLocations(double station, double offset, double elevation, bool b, out NLLocation locBeforeProj, out NLLocation locAfterProj, out double dDeltaX, out double dDeltaY)
        {
            throw new NotImplementedException(); // GEN
        }
        public void Interpolate(double station, ref NLLocation location, ref double offset, ref double direction)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool SeekStationOffsetOfPointPastEnds(NLLocation location, out double station, out double offset, out NLLocation pointProjected)
        {
            throw new NotImplementedException(); // GEN
        }
        public bool StationOffsetOfPoint(NLLocation location, out double station, out double offset, out NLLocation pointProjected, out SCS900PLineSegment segment)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
