/*
 * Holds the two end points and the colour of one straight piece of a job line, all fixed when it
 * is built. Type always reports Linear.
 */
using System.Drawing;
using Brimeto.SCS900.Framework.Data;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// A straight segment between two points of a job line.
    /// </summary>
    public class JobSegment : IGCSegment
    {
        private readonly IGCPoint m_point1;
        private readonly IGCPoint m_point2;
        private readonly Color m_color;

        /// <summary>
        /// Point1 is the start and Point2 the end: JobPolyline passes point i-1, then point i.
        /// </summary>
        public JobSegment(IGCPoint point1, IGCPoint point2, Color color)
        {
            m_point1 = point1;
            m_point2 = point2;
            m_color = color;
        }

        public IGCPoint Point1
        {
            get { return m_point1; }
        }

        public IGCPoint Point2
        {
            get { return m_point2; }
        }

        public Color SegmentColor
        {
            get { return m_color; }
        }

        public SegmentType Type
        {
            get { return SegmentType.Linear; }
        }
    }
}
