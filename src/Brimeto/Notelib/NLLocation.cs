using System;

namespace Brimeto.Notelib
{
    /// <summary>
    /// A location in plane coordinates: x is east, y is north, z the elevation. A coordinate that
    /// is not known holds the missing value of NLConstants.
    /// </summary>
    public class NLLocation
    {
        #region Data members
        public double x;
        public double y;
        public double z;
        #endregion

        #region Construction
        /// <summary>A location with every coordinate missing.</summary>
        public NLLocation()
            : this(NLConstants.MissingValue, NLConstants.MissingValue, NLConstants.MissingValue)
        {
        }

        /// <summary>A 2D location; the elevation is missing.</summary>
        public NLLocation(double x, double y)
            : this(x, y, NLConstants.MissingValue)
        {
        }

        public NLLocation(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>The invalid location: every coordinate is missing.</summary>
        public static NLLocation GetInvalidLoc()
        {
            return new NLLocation();
        }
        #endregion

        #region Tests
        /// <summary>
        /// Two locations are equal when both are null, or when their coordinates agree within
        /// NLMath's distance tolerance (two missing coordinates agree).
        /// </summary>
        public static bool IsEqual(NLLocation a, NLLocation b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            return NLMath.IsZeroDistance(a.x - b.x) && NLMath.IsZeroDistance(a.y - b.y) && NLMath.IsZeroDistance(a.z - b.z);
        }

        /// <summary>True when both plane coordinates are known.</summary>
        public bool IsValid()
        {
            return !NLConstants.IsMissingValue(x) && !NLConstants.IsMissingValue(y);
        }

        /// <summary>True when the location is valid and has an elevation.</summary>
        public bool Is3d()
        {
            return IsValid() && !NLConstants.IsMissingValue(z);
        }
        #endregion

        #region Geometry
        /// <summary>The horizontal distance to another location.</summary>
        public double Inverse(NLLocation other)
        {
            double dx = other.x - x;
            double dy = other.y - y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// The horizontal distance to another location, and the azimuth towards it in radians,
        /// clockwise from north in [0, 2π).
        /// </summary>
        public double Inverse(NLLocation other, out double dAzimuth)
        {
            dAzimuth = NLMath.Mod2PI(Math.Atan2(other.x - x, other.y - y));
            return Inverse(other);
        }

        /// <summary>
        /// This location turned about a center by an angle in radians, counter-clockwise with
        /// y up (clockwise on a screen, where y grows down).
        /// </summary>
        public NLLocation RotateAround(NLLocation center, double angle)
        {
            NLLocation result = new NLLocation(x, y, z);
            NLMath.RotatePointAroundPoint(center, ref result, angle);
            return result;
        }

        /// <summary>The location at a distance along an azimuth (clockwise from north).</summary>
        public NLLocation Traverse2D(double direction, double distance)
        {
            return new NLLocation(x + distance * Math.Sin(direction), y + distance * Math.Cos(direction), z);
        }

        /// <summary>
        /// The elevation of the other location less this one's; the error is missing when either
        /// elevation is.
        /// </summary>
        public double VerticalDistance(NLLocation other, out double dVertError)
        {
            if (NLConstants.IsMissingValue(z) || NLConstants.IsMissingValue(other.z))
            {
                dVertError = NLConstants.MissingValue;
                return NLConstants.MissingValue;
            }
            dVertError = other.z - z;
            return dVertError;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", x, y, z);
        }
    }
}
