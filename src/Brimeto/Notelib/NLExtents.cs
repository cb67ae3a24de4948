using System;

namespace Brimeto.Notelib
{
    /// <summary>
    /// A rectangle in plane coordinates with y up, so Top is at least Bottom. A new extent is
    /// empty; the first point added becomes the whole extent, later points widen it. An extent
    /// whose sides have crossed (such as the intersection of two that do not meet) is empty too.
    /// A single point or a line is a valid extent of zero width or height.
    /// </summary>
    public class NLExtents
    {
        #region Data members
        public double m_dLeft;
        public double m_dTop;
        public double m_dRight;
        public double m_dBottom;
        #endregion

        #region Construction
        public NLExtents()
        {
            Empty();
        }

        public NLExtents(NLExtents other)
        {
            m_dLeft = other.m_dLeft;
            m_dTop = other.m_dTop;
            m_dRight = other.m_dRight;
            m_dBottom = other.m_dBottom;
        }

        /// <summary>The extent whose bottom left corner is location.</summary>
        public NLExtents(NLLocation location, double width, double height)
            : this(location.y + height, location.y, location.x, location.x + width)
        {
        }

        public NLExtents(double top, double bottom, double left, double right)
        {
            m_dTop = top;
            m_dBottom = bottom;
            m_dLeft = left;
            m_dRight = right;
        }
        #endregion

        #region Properties
        public double Left
        {
            get { return m_dLeft; }
            set { m_dLeft = value; }
        }

        public double Top
        {
            get { return m_dTop; }
            set { m_dTop = value; }
        }

        public double Right
        {
            get { return m_dRight; }
            set { m_dRight = value; }
        }

        public double Bottom
        {
            get { return m_dBottom; }
            set { m_dBottom = value; }
        }

        /// <summary>Right less left; 0 for an empty extent.</summary>
        public double Width
        {
            get { return IsEmpty() ? 0.0 : m_dRight - m_dLeft; }
        }

        /// <summary>Top less bottom; 0 for an empty extent.</summary>
        public double Height
        {
            get { return IsEmpty() ? 0.0 : m_dTop - m_dBottom; }
        }

        /// <summary>The bottom left corner.</summary>
        public NLLocation Location()
        {
            return new NLLocation(m_dLeft, m_dBottom);
        }
        #endregion

        #region Changes
        /// <summary>Makes the extent empty.</summary>
        public void Empty()
        {
            m_dLeft = double.MaxValue;
            m_dBottom = double.MaxValue;
            m_dRight = -double.MaxValue;
            m_dTop = -double.MaxValue;
        }

        /// <summary>Widens the extent to hold the location; an invalid location is ignored.</summary>
        public void AddPoint(NLLocation location)
        {
            if (location == null || !location.IsValid())
                return;
            if (IsEmpty())
            {
                m_dLeft = m_dRight = location.x;
                m_dTop = m_dBottom = location.y;
                return;
            }
            m_dLeft = Math.Min(m_dLeft, location.x);
            m_dRight = Math.Max(m_dRight, location.x);
            m_dBottom = Math.Min(m_dBottom, location.y);
            m_dTop = Math.Max(m_dTop, location.y);
        }

        /// <summary>Widens each side by dValue times the extent's size along that axis.</summary>
        public void AdjustBorder(double dValue)
        {
            if (IsEmpty())
                return;
            InflateExtents(Width * dValue, Height * dValue);
        }

        /// <summary>Widens the extent about its center to at least dX wide and dY high.</summary>
        public void AdjustMins(double dX, double dY)
        {
            if (IsEmpty())
                return;
            if (Width < dX)
                InflateExtents((dX - Width) / 2.0, 0.0);
            if (Height < dY)
                InflateExtents(0.0, (dY - Height) / 2.0);
        }

        /// <summary>Moves the left and right sides out by dX and the top and bottom by dY.</summary>
        public void InflateExtents(double dX, double dY)
        {
            if (IsEmpty())
                return;
            m_dLeft -= dX;
            m_dRight += dX;
            m_dBottom -= dY;
            m_dTop += dY;
        }

        /// <summary>Moves the left and right sides in by dX and the top and bottom by dY.</summary>
        public void DeflateExtents(double dX, double dY)
        {
            InflateExtents(-dX, -dY);
        }

        /// <summary>Widens the extent to hold another one; an empty one changes nothing.</summary>
        public void UnionExtents(NLExtents other)
        {
            if (other == null || other.IsEmpty())
                return;
            if (IsEmpty())
            {
                m_dLeft = other.m_dLeft;
                m_dRight = other.m_dRight;
                m_dTop = other.m_dTop;
                m_dBottom = other.m_dBottom;
                return;
            }
            m_dLeft = Math.Min(m_dLeft, other.m_dLeft);
            m_dRight = Math.Max(m_dRight, other.m_dRight);
            m_dBottom = Math.Min(m_dBottom, other.m_dBottom);
            m_dTop = Math.Max(m_dTop, other.m_dTop);
        }

        /// <summary>Keeps only the part shared with another extent; empty when they do not meet.</summary>
        public void Intersect(NLExtents other)
        {
            if (other.IsEmpty())
            {
                Empty();
                return;
            }
            m_dLeft = Math.Max(m_dLeft, other.m_dLeft);
            m_dRight = Math.Min(m_dRight, other.m_dRight);
            m_dBottom = Math.Max(m_dBottom, other.m_dBottom);
            m_dTop = Math.Min(m_dTop, other.m_dTop);
        }
        #endregion

        #region Tests
        public bool IsEmpty()
        {
            return m_dLeft > m_dRight || m_dBottom > m_dTop;
        }

        /// <summary>True when the other extent lies wholly inside this one, sides included.</summary>
        public bool Contains(NLExtents other)
        {
            if (other == null || IsEmpty() || other.IsEmpty())
                return false;
            return other.m_dLeft >= m_dLeft && other.m_dRight <= m_dRight
                && other.m_dBottom >= m_dBottom && other.m_dTop <= m_dTop;
        }

        /// <summary>True when the two extents share at least a point.</summary>
        public bool IsIntersectWith(NLExtents other)
        {
            if (other == null || IsEmpty() || other.IsEmpty())
                return false;
            return other.m_dLeft <= m_dRight && other.m_dRight >= m_dLeft
                && other.m_dBottom <= m_dTop && other.m_dTop >= m_dBottom;
        }

        /// <summary>True when any part of the box shows in this extent, taken as a view.</summary>
        public bool IsBoxInView(NLExtents box)
        {
            return IsIntersectWith(box);
        }

        public bool IsPointWithinExtents(NLLocation location)
        {
            return IsPointWithinExtents(location, 0.0);
        }

        /// <summary>True when the location lies inside the extent widened by the fudge factor on each side.</summary>
        public bool IsPointWithinExtents(NLLocation location, double dFudgeFactor)
        {
            if (location == null || !location.IsValid() || IsEmpty())
                return false;
            return location.x >= m_dLeft - dFudgeFactor && location.x <= m_dRight + dFudgeFactor
                && location.y >= m_dBottom - dFudgeFactor && location.y <= m_dTop + dFudgeFactor;
        }

        /// <summary>
        /// Cuts the line from pt1 to pt2 to the extent. Returns false, leaving the points as they
        /// were, when no part of the line is inside.
        /// </summary>
        public bool ClipLine(ref NLLocation pt1, ref NLLocation pt2)
        {
            double t0, t1;
            if (!ClipFractions(pt1.x, pt1.y, pt2.x, pt2.y, out t0, out t1))
                return false;
            double dx = pt2.x - pt1.x;
            double dy = pt2.y - pt1.y;
            NLLocation start = new NLLocation(pt1.x + t0 * dx, pt1.y + t0 * dy, pt1.z);
            NLLocation end = new NLLocation(pt1.x + t1 * dx, pt1.y + t1 * dy, pt2.z);
            pt1 = start;
            pt2 = end;
            return true;
        }

        /// <summary>
        /// The part of the segment from (x1, y1) to (x2, y2) inside the extent (Liang-Barsky), as
        /// the fractions t0 and t1 of the segment where it starts and ends; false when no part is
        /// inside.
        /// </summary>
        internal bool ClipFractions(double x1, double y1, double x2, double y2, out double t0, out double t1)
        {
            t0 = 0.0;
            t1 = 1.0;
            if (IsEmpty())
                return false;
            double dx = x2 - x1;
            double dy = y2 - y1;
            double[] p = { -dx, dx, -dy, dy };
            double[] q = { x1 - m_dLeft, m_dRight - x1, y1 - m_dBottom, m_dTop - y1 };
            for (int i = 0; i < 4; i++)
            {
                if (p[i] == 0.0)
                {
                    if (q[i] < 0.0)
                        return false;
                    continue;
                }
                double t = q[i] / p[i];
                if (p[i] < 0.0)
                {
                    if (t > t1)
                        return false;
                    t0 = Math.Max(t0, t);
                }
                else
                {
                    if (t < t0)
                        return false;
                    t1 = Math.Min(t1, t);
                }
            }
            return true;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("L {0} T {1} R {2} B {3}", m_dLeft, m_dTop, m_dRight, m_dBottom);
        }
    }
}
