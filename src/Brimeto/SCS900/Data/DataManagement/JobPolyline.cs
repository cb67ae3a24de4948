/*
 * Builds a job line from points taken in order. The constructor copies the points into its own
 * list, then makes one straight segment for each pair of neighbouring points and grows the
 * boundary to take in every point. After that, the getters only read these fixed lists. Visibility
 * follows the line's layer. DistanceTo finds the least distance from a location to any of the
 * segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// A line through points in order, made of straight segments: a measured line of the job, or
    /// the surface line of a cross-section.
    /// </summary>
    public class JobPolyline : IGCPolyline
    {
        private readonly string m_sName;
        private readonly List<IGCPoint> m_points;
        private readonly List<JobSegment> m_segments = new List<JobSegment>();
        private readonly NLExtents m_boundary = new NLExtents();
        private readonly Color m_color;
        private readonly JobLayer m_layer;

        public JobPolyline(string name, IEnumerable<IGCPoint> points, Color color, JobLayer layer)
        {
            m_sName = name;
            m_points = new List<IGCPoint>(points);
            m_color = color;
            m_layer = layer;
            // A line of n points gets n-1 segments: 3 points give the segments (0,1) and (1,2),
            // while a single point gives none.
            for (int i = 0; i < m_points.Count; i++)
            {
                m_boundary.AddPoint(m_points[i].Location);
                if (i > 0)
                    m_segments.Add(new JobSegment(m_points[i - 1], m_points[i], color));
            }
        }

        public NLExtents Boundary
        {
            get { return m_boundary; }
        }

        public int PointCount
        {
            get { return m_points.Count; }
        }

        public int SegmentCount
        {
            get { return m_segments.Count; }
        }

        /// <summary>Name is the line's name; it has no other attributes.</summary>
        public object this[PointAttributes attribute]
        {
            get { return attribute == PointAttributes.Name ? m_sName : null; }
        }

        public Color GetColor()
        {
            return m_color;
        }

        public IGCPoint GetPoint(int index)
        {
            return m_points[index];
        }

        public IGCSegment GetSegment(int index)
        {
            return m_segments[index];
        }

        public IGCLayer GetLayer()
        {
            return m_layer;
        }

        public bool IsVisible()
        {
            // A line with no layer counts as visible.
            return m_layer == null || m_layer.Visible;
        }

        /// <summary>The horizontal distance from a location to the nearest segment.</summary>
        internal double DistanceTo(NLLocation location)
        {
            // Starting from the first point covers a one-point line, which has no segments. With
            // no points the result stays double.MaxValue.
            double best = m_points.Count > 0 ? location.Inverse(m_points[0].Location) : double.MaxValue;
            foreach (JobSegment segment in m_segments)
                best = Math.Min(best, NLMath.DistanceToSegment(location, segment.Point1.Location, segment.Point2.Location));
            return best;
        }
    }
}
