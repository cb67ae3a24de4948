/*
 * Holds managed objects for the wrappers as GCHandle pointers. NewObject allocates a handle that
 * keeps its target alive, GetObject casts the target back, and DeleteObject frees it, so each
 * handle that is created or returned needs exactly one delete call. The NativeLocation,
 * NativeExtents and NativePoint sections forward to NLLocation, NLExtents and PointObject targets.
 * The NativePeekMessage section keeps one Stopwatch per handle as a polling timer.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Brimeto.Notelib;
using Brimeto.SCS900.Map;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// The native side of the map wrappers, written in C#. An object the wrappers hold is a
    /// managed object behind a GCHandle: new_X returns the handle as a pointer, delete_X frees it
    /// and the other functions act on its target.
    /// </summary>
    internal static partial class NativeBridge
    {
        #region Handles
        /// <summary>A device point.</summary>
        private class PointObject
        {
            /// <summary>
            /// Integer device coordinates, which the NativePoint accessors and the transformer's
            /// device conversions read and write in place.
            /// </summary>
            public int x;
            public int y;
        }

        internal static IntPtr NewObject(object target)
        {
            // GCHandle.Alloc without a type gives a Normal handle. The pointer is the handle, not
            // the object's address, and the target is not collected until DeleteObject frees it.
            return GCHandle.ToIntPtr(GCHandle.Alloc(target));
        }

        internal static T GetObject<T>(IntPtr self) where T : class
        {
            // A zero pointer gives null, which most callers dereference at once. A handle whose
            // target is of another type throws InvalidCastException from the cast.
            return self == IntPtr.Zero ? null : (T)GCHandle.FromIntPtr(self).Target;
        }

        internal static void DeleteObject(IntPtr self)
        {
            // A zero pointer is skipped, so deleting a null wrapper does nothing.
            if (self != IntPtr.Zero)
                GCHandle.FromIntPtr(self).Free();
        }

        private static NLLocation Location(IntPtr self)
        {
            return GetObject<NLLocation>(self);
        }

        private static NLExtents Extents(IntPtr self)
        {
            return GetObject<NLExtents>(self);
        }
        #endregion

        #region NativeLocation
        public static IntPtr new_NativeLocation__SWIG_0(double vx, double vy, double vz)
        {
            return NewObject(new NLLocation(vx, vy, vz));
        }

        public static IntPtr new_NativeLocation__SWIG_1()
        {
            return NewObject(NLLocation.GetInvalidLoc());
        }

        public static IntPtr new_NativeLocation__SWIG_2(IntPtr location)
        {
            NLLocation other = Location(location);
            // Copies x, y and z into a new NLLocation, so later changes to either handle do not
            // affect the other.
            return NewObject(new NLLocation(other.x, other.y, other.z));
        }

        public static void delete_NativeLocation(IntPtr self)
        {
            DeleteObject(self);
        }

        public static void NativeLocation_GetPosition(IntPtr self, out double dX, out double dY, out double dZ)
        {
            NLLocation location = Location(self);
            dX = location.x;
            dY = location.y;
            dZ = location.z;
        }

        public static void NativeLocation_Invalidate(IntPtr self)
        {
            // Marks the location invalid by setting all three coordinates to
            // NLConstants.MissingValue through the same setter the wrappers use.
            NativeLocation_SetLocation__SWIG_0(self, NLConstants.MissingValue, NLConstants.MissingValue, NLConstants.MissingValue);
        }

        public static void NativeLocation_SetLocation__SWIG_0(IntPtr self, double vx, double vy, double vz)
        {
            NLLocation location = Location(self);
            location.x = vx;
            location.y = vy;
            location.z = vz;
        }

        public static void NativeLocation_SetLocation__SWIG_1(IntPtr self, IntPtr location)
        {
            NLLocation other = Location(location);
            // The source values are read before anything is written, so self and location may be
            // the same handle.
            NativeLocation_SetLocation__SWIG_0(self, other.x, other.y, other.z);
        }
        #endregion

        #region NativeExtents
        public static IntPtr new_NativeExtents__SWIG_0()
        {
            return NewObject(new NLExtents());
        }

        public static IntPtr new_NativeExtents__SWIG_1(double top, double bottom, double left, double right)
        {
            // The constructor takes top, bottom, left, right, while NativeExtents_GetExtent
            // returns left, top, right, bottom. Keep the two orders apart when changing either.
            return NewObject(new NLExtents(top, bottom, left, right));
        }

        public static IntPtr new_NativeExtents__SWIG_2(IntPtr arg0)
        {
            return NewObject(new NLExtents(Extents(arg0)));
        }

        public static void delete_NativeExtents(IntPtr self)
        {
            DeleteObject(self);
        }

        public static IntPtr NativeExtents_GetTopLeft(IntPtr self)
        {
            // Each corner getter allocates a new location handle with z set to 0, which the caller
            // must free with delete_NativeLocation.
            return new_NativeLocation__SWIG_0(Extents(self).Left, Extents(self).Top, 0.0);
        }

        public static IntPtr NativeExtents_GetTopRight(IntPtr self)
        {
            return new_NativeLocation__SWIG_0(Extents(self).Right, Extents(self).Top, 0.0);
        }

        public static IntPtr NativeExtents_GetBottomLeft(IntPtr self)
        {
            return new_NativeLocation__SWIG_0(Extents(self).Left, Extents(self).Bottom, 0.0);
        }

        public static IntPtr NativeExtents_GetBottomRight(IntPtr self)
        {
            return new_NativeLocation__SWIG_0(Extents(self).Right, Extents(self).Bottom, 0.0);
        }

        public static void NativeExtents_GetExtent(IntPtr self, out double dLeft, out double dTop, out double dRight, out double dBottom)
        {
            NLExtents extents = Extents(self);
            dLeft = extents.Left;
            dTop = extents.Top;
            dRight = extents.Right;
            dBottom = extents.Bottom;
        }

        public static void NativeExtents_SetExtents(IntPtr self, double top, double bottom, double left, double right)
        {
            NLExtents extents = Extents(self);
            extents.Top = top;
            extents.Bottom = bottom;
            extents.Left = left;
            extents.Right = right;
        }

        public static void NativeExtents_UnionExtents(IntPtr self, IntPtr newExtents)
        {
            Extents(self).UnionExtents(Extents(newExtents));
        }

        public static void NativeExtents_AddPoint__SWIG_0(IntPtr self, IntPtr loc)
        {
            Extents(self).AddPoint(Location(loc));
        }

        public static void NativeExtents_AddPoint__SWIG_1(IntPtr self, double x, double y, double z)
        {
            Extents(self).AddPoint(new NLLocation(x, y, z));
        }

        public static void NativeExtents_AdjustBorder(IntPtr self, double dValue)
        {
            Extents(self).AdjustBorder(dValue);
        }

        public static void NativeExtents_AdjustMins(IntPtr self, double dX, double dY)
        {
            Extents(self).AdjustMins(dX, dY);
        }

        public static void NativeExtents_InflateExtents(IntPtr self, double dX, double dY)
        {
            Extents(self).InflateExtents(dX, dY);
        }

        public static void NativeExtents_DeflateExtents(IntPtr self, double dX, double dY)
        {
            Extents(self).DeflateExtents(dX, dY);
        }

        public static bool NativeExtents_IsEmpty(IntPtr self)
        {
            return Extents(self).IsEmpty();
        }

        public static bool NativeExtents_IsPointWithinExtents__SWIG_0(IntPtr self, double dx, double dy)
        {
            return Extents(self).IsPointWithinExtents(new NLLocation(dx, dy));
        }

        public static bool NativeExtents_IsPointWithinExtents__SWIG_1(IntPtr self, IntPtr loc)
        {
            return Extents(self).IsPointWithinExtents(Location(loc));
        }

        public static bool NativeExtents_IsPointWithinExtents__SWIG_2(IntPtr self, IntPtr loc, double dFudgeFactor)
        {
            return Extents(self).IsPointWithinExtents(Location(loc), dFudgeFactor);
        }

        /// <summary>The location within the extent widened by x on the left and right and y at the top and bottom.</summary>
        public static bool NativeExtents_IsPointWithinExtents__SWIG_3(IntPtr self, IntPtr loc, double x, double y)
        {
            // The copy is inflated instead of self, so the test leaves the stored extent
            // unchanged.
            NLExtents widened = new NLExtents(Extents(self));
            widened.InflateExtents(x, y);
            return widened.IsPointWithinExtents(Location(loc));
        }
        #endregion

        #region NativePoint
        public static IntPtr new_NativePoint()
        {
            return NewObject(new PointObject());
        }

        public static void delete_NativePoint(IntPtr self)
        {
            DeleteObject(self);
        }

        public static void NativePoint_x_set(IntPtr self, int value)
        {
            GetObject<PointObject>(self).x = value;
        }

        public static int NativePoint_x_get(IntPtr self)
        {
            return GetObject<PointObject>(self).x;
        }

        public static void NativePoint_y_set(IntPtr self, int value)
        {
            GetObject<PointObject>(self).y = value;
        }

        public static int NativePoint_y_get(IntPtr self)
        {
            return GetObject<PointObject>(self).y;
        }
        #endregion

        #region NativePeekMessage
        /// <summary>
        /// The interruption timer of the drawing threads: PeekMessage is true once
        /// MainMapClass.MapThreadQuantumForCe milliseconds have passed since the last Reset or
        /// the last true answer, so a thread looks at its commands once a quantum.
        /// </summary>
        public static IntPtr new_NativePeekMessage()
        {
            // The Stopwatch starts at creation, so the first quantum counts from here until a
            // Reset or the first true answer.
            return NewObject(Stopwatch.StartNew());
        }

        public static void delete_NativePeekMessage(IntPtr self)
        {
            DeleteObject(self);
        }

        public static void NativePeekMessage_Reset(IntPtr self)
        {
            GetObject<Stopwatch>(self).Restart();
        }

        public static bool NativePeekMessage_PeekMessage(IntPtr self)
        {
            Stopwatch watch = GetObject<Stopwatch>(self);
            // Below the quantum the answer is false and the clock keeps running; at or above it
            // the clock restarts. With a quantum of 50, a call at 30 ms returns false, a call at
            // 55 ms returns true, and the next true needs another 50 ms.
            if (watch.ElapsedMilliseconds < MainMapClass.MapThreadQuantumForCe)
                return false;
            watch.Restart();
            return true;
        }
        #endregion
    }
}
