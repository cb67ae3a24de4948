using System;
using System.Collections.Generic;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.Notelib
{
    /// <summary>
    /// Angles are in radians. An azimuth is clockwise from north (the y axis); a rotation angle
    /// is counter-clockwise with y up.
    /// </summary>
    public static class NLMath
    {
        public const double PI_DIV_2 = Math.PI / 2.0;

        /// <summary>Distances closer than this are the same.</summary>
        private const double ZeroDistance = 1e-9;
        /// <summary>Angles closer than this are the same.</summary>
        private const double ZeroAngle = 1e-9;

        /// <summary>The angle brought into [0, 2π).</summary>
        public static double Mod2PI(double angle)
        {
            if (NLConstants.IsMissingValue(angle))
                return angle;
            double result = angle % (2.0 * Math.PI);
            if (result < 0.0)
                result += 2.0 * Math.PI;
            return result;
        }

        public static double DEG2RAD(double deg)
        {
            return deg * Math.PI / 180.0;
        }

        public static bool IsZeroDistance(double distance)
        {
            return Math.Abs(distance) < ZeroDistance;
        }

        public static bool IsSameAngle(double a1, double a2)
        {
            return IsSameAngle(a1, a2, ZeroAngle);
        }

        /// <summary>True when the two directions differ by less than the tolerance, across 2π too.</summary>
        public static bool IsSameAngle(double a1, double a2, double tolerance)
        {
            if (NLConstants.IsMissingValue(a1) || NLConstants.IsMissingValue(a2))
                return NLConstants.IsMissingValue(a1) && NLConstants.IsMissingValue(a2);
            double diff = Mod2PI(a1 - a2);
            return diff < tolerance || 2.0 * Math.PI - diff < tolerance;
        }

        /// <summary>Atan2 that gives the missing value instead of an angle when both arguments are zero.</summary>
        public static double RobustAtan2(double y, double x)
        {
            if (NLConstants.IsMissingValue(y) || NLConstants.IsMissingValue(x))
                return NLConstants.MissingValue;
            if (IsZeroDistance(x) && IsZeroDistance(y))
                return NLConstants.MissingValue;
            return Math.Atan2(y, x);
        }

        /// <summary>The horizontal distance from a location to the segment from a to b.</summary>
        internal static double DistanceToSegment(NLLocation location, NLLocation a, NLLocation b)
        {
            double dx = b.x - a.x;
            double dy = b.y - a.y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared > 0.0 ? ((location.x - a.x) * dx + (location.y - a.y) * dy) / lengthSquared : 0.0;
            t = Math.Max(0.0, Math.Min(1.0, t));
            return location.Inverse(new NLLocation(a.x + t * dx, a.y + t * dy));
        }

        /// <summary>The direction of the line from (x1, y1) to (x2, y2), counter-clockwise from the x axis.</summary>
        public static double LineAngle(double x1, double y1, double x2, double y2)
        {
            return Mod2PI(Math.Atan2(y2 - y1, x2 - x1));
        }

        /// <summary>Turns the point about the origin by the angle.</summary>
        public static void RotatePoint(ref VCOORD point, double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            double x = point.x * cos - point.y * sin;
            double y = point.x * sin + point.y * cos;
            point.x = x;
            point.y = y;
        }

        /// <summary>Turns the point about the center by the angle.</summary>
        public static void RotatePointAroundPoint(NLLocation center, ref NLLocation point, double angle)
        {
            VCOORD offset = new VCOORD();
            offset.x = point.x - center.x;
            offset.y = point.y - center.y;
            RotatePoint(ref offset, angle);
            point = new NLLocation(center.x + offset.x, center.y + offset.y, point.z);
        }

        /// <summary>
        /// Cut and fill of a measured elevation against the design: measured less design, so cut
        /// (ground above design) is positive and fill negative, as the coverage map colours them.
        /// Missing when either is.
        /// </summary>
        public static double ComputeCutFill(double designElevation, double elevation)
        {
            if (NLConstants.IsMissingValue(designElevation) || NLConstants.IsMissingValue(elevation))
                return NLConstants.MissingValue;
            return elevation - designElevation;
        }

        /// <summary>
        /// Adds to nodes the points of the arc about center from the azimuth startAngle to
        /// endAngle, turning clockwise (azimuth growing) or counter-clockwise. Neighbouring nodes
        /// are at most four increments (device units in view) apart along the arc, and at most 5
        /// degrees; equal angles give the whole circle.
        /// </summary>
        public static void ConvertArcToPLine(VCOORD center, double radius, double startAngle, double endAngle, ArcDirection direction, double increment, List<VCOORD> nodes)
        {
            if (IsZeroDistance(radius))
                return;
            bool bClockwise = direction == ArcDirection.Clockwise;
            double sweep = bClockwise ? Mod2PI(endAngle - startAngle) : Mod2PI(startAngle - endAngle);
            if (IsZeroDistance(sweep))
                sweep = 2.0 * Math.PI;
            double step = DEG2RAD(5.0);
            if (increment > 0.0 && 4.0 * increment / radius < step)
                step = 4.0 * increment / radius;
            int count = Math.Max(1, Math.Min(10000, (int)Math.Ceiling(sweep / step)));
            for (int i = 0; i <= count; i++)
            {
                double delta = sweep * i / count;
                double azimuth = bClockwise ? startAngle + delta : startAngle - delta;
                VCOORD node = new VCOORD();
                node.x = center.x + radius * Math.Sin(azimuth);
                node.y = center.y + radius * Math.Cos(azimuth);
                node.z = center.z;
                nodes.Add(node);
            }
        }
    }
}
