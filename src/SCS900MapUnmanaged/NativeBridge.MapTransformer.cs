/*
 * Exposes MapTransform and device rectangles to the wrappers as flat functions on handle pointers.
 * Each function resolves self through GetObject, calls into MapTransform and returns results
 * through out parameters, in place in an object the caller passed, or as a new handle. A function
 * that returns an IntPtr allocates a handle the caller owns and must free with the matching delete
 * function. Rectangles and device points are mutable RectObject and PointObject targets, while
 * locations and extents are NLLocation and NLExtents targets. Both clip functions pass through
 * ClipResult, which turns the fractions from MapTransform.ClipView into segment ends.
 */
using System;
using Brimeto.Notelib;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// The map transformer and rectangle functions of the native layer (see NativeBridge and
    /// MapTransform for the conventions).
    /// </summary>
    internal static partial class NativeBridge
    {
        /// <summary>
        /// For IntPtr.Zero this returns null, so every function below that uses the result throws
        /// NullReferenceException, except new_NativeMapTransformer__SWIG_1, which checks for null.
        /// </summary>
        private static MapTransform Transformer(IntPtr self)
        {
            return GetObject<MapTransform>(self);
        }

        /// <summary>
        /// Rectangle handles hold RectObject targets, whose int fields the NativeRect accessors
        /// below read and write in place.
        /// </summary>
        private static RectObject Rect(IntPtr self)
        {
            return GetObject<RectObject>(self);
        }

        /// <summary>
        /// Converts each coordinate with MapTransform.Pixel and wraps them in a new PointObject
        /// handle, which the caller frees with delete_NativePoint.
        /// </summary>
        private static IntPtr NewPoint(double x, double y)
        {
            return NewObject(new PointObject { x = MapTransform.Pixel(x), y = MapTransform.Pixel(y) });
        }

        #region NativeRect
        public static IntPtr new_NativeRect()
        {
            return NewObject(new RectObject());
        }

        public static void delete_NativeRect(IntPtr self)
        {
            DeleteObject(self);
        }

        /// <summary>
        /// Each accessor resolves the handle on every call, so a zero handle throws on that access.
        /// </summary>
        public static void NativeRect_left_set(IntPtr self, int value) { Rect(self).left = value; }
        public static int NativeRect_left_get(IntPtr self) { return Rect(self).left; }
        public static void NativeRect_top_set(IntPtr self, int value) { Rect(self).top = value; }
        public static int NativeRect_top_get(IntPtr self) { return Rect(self).top; }
        public static void NativeRect_right_set(IntPtr self, int value) { Rect(self).right = value; }
        public static int NativeRect_right_get(IntPtr self) { return Rect(self).right; }
        public static void NativeRect_bottom_set(IntPtr self, int value) { Rect(self).bottom = value; }
        public static int NativeRect_bottom_get(IntPtr self) { return Rect(self).bottom; }
        #endregion

        #region Construction and state
        public static IntPtr new_NativeMapTransformer__SWIG_0()
        {
            return NewObject(new MapTransform());
        }

        /// <summary>A copy of all the state of the given transformer (a new one for a null pointer).</summary>
        public static IntPtr new_NativeMapTransformer__SWIG_1(IntPtr transformer)
        {
            MapTransform other = Transformer(transformer);
            return NewObject(other == null ? new MapTransform() : other.Clone());
        }

        public static void delete_NativeMapTransformer(IntPtr self)
        {
            DeleteObject(self);
        }

        public static bool NativeMapTransformer_IsInitialized(IntPtr self)
        {
            return Transformer(self).IsInitialized;
        }

        public static void NativeMapTransformer_UnInitialize(IntPtr self)
        {
            // Only the IsInitialized property is cleared here; no other transformer state is
            // touched.
            Transformer(self).IsInitialized = false;
        }

        public static void NativeMapTransformer_BufferRatio(IntPtr self, double dValue)
        {
            Transformer(self).BufferRatio = dValue;
        }

        public static int NativeMapTransformer_GetBufferDeviceX(IntPtr self)
        {
            return Transformer(self).BufferX;
        }

        public static int NativeMapTransformer_GetBufferDeviceY(IntPtr self)
        {
            return Transformer(self).BufferY;
        }

        public static void NativeMapTransformer_MirrorX(IntPtr self, bool bMirror)
        {
            Transformer(self).MirrorX = bMirror;
        }

        public static void NativeMapTransformer_MirrorY(IntPtr self, bool bMirror)
        {
            Transformer(self).MirrorY = bMirror;
        }

        public static void NativeMapTransformer_SetRotation(IntPtr self, bool bRotate)
        {
            Transformer(self).Rotate = bRotate;
        }

        public static void NativeMapTransformer_SetRotationAngle(IntPtr self, double dAng, double x, double y)
        {
            Transformer(self).SetRotationAngle(dAng, x, y);
        }

        public static void NativeMapTransformer_SetViewInGeodeticCoord(IntPtr self, bool bViewInGeodeticCoord)
        {
            Transformer(self).SetGeodetic(bViewInGeodeticCoord);
        }

        public static void NativeMapTransformer_SetProjectionTransformer(IntPtr self, CoordinateTransformDelegate plane2geoFunc, CoordinateTransformDelegate geo2planeFunc)
        {
            Transformer(self).SetProjection(plane2geoFunc, geo2planeFunc);
        }
        #endregion

        #region View
        /// <summary>Every caller passes the bounds as (minX, maxX, maxY, minY), whatever the parameter names say.</summary>
        public static void NativeMapTransformer_ResetView(IntPtr self, IntPtr deviceRect, double dMinX, double dMaxX, double dMinY, double dMaxY)
        {
            Transformer(self).ResetView(Rect(deviceRect), dMinX, dMaxX, dMinY, dMaxY);
        }

        public static void NativeMapTransformer_ResetWithOffset(IntPtr self, IntPtr deviceRect, IntPtr point1, IntPtr point2)
        {
            // Converts both device points to view coordinates and pans by their difference. For
            // example, if point1 maps to (10, 5) and point2 to (13, 9), Pan gets right 3 and up 4.
            // The point handles must hold PointObject targets.
            MapTransform transform = Transformer(self);
            double x1, y1, x2, y2;
            transform.DeviceToView(GetObject<PointObject>(point1).x, GetObject<PointObject>(point1).y, out x1, out y1);
            transform.DeviceToView(GetObject<PointObject>(point2).x, GetObject<PointObject>(point2).y, out x2, out y2);
            transform.Pan(Rect(deviceRect), x2 - x1, y2 - y1);
        }

        public static void NativeMapTransformer_ZoomIn(IntPtr self, IntPtr deviceRect, double scale)
        {
            Transformer(self).Zoom(Rect(deviceRect), scale);
        }

        public static void NativeMapTransformer_ZoomOut(IntPtr self, IntPtr deviceRect, double scale)
        {
            // ZoomOut is Zoom with the scale negated, so ZoomOut(2) and ZoomIn(-2) make the same
            // call.
            Transformer(self).Zoom(Rect(deviceRect), -scale);
        }

        public static void NativeMapTransformer_ZoomRect(IntPtr self, IntPtr deviceRect, IntPtr extents)
        {
            NLExtents box = Extents(extents);
            // Top fills the third slot and Bottom the fourth, so ZoomRect follows the bound order
            // noted on ResetView.
            Transformer(self).ResetView(Rect(deviceRect), box.Left, box.Right, box.Top, box.Bottom);
        }

        public static void NativeMapTransformer_Pan(IntPtr self, IntPtr deviceRect, double right, double up)
        {
            Transformer(self).Pan(Rect(deviceRect), right, up);
        }

        public static void NativeMapTransformer_GetViewExtent(IntPtr self, out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            Transformer(self).GetViewExtent(out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
        }

        /// <summary>The world extent seen by the whole buffer bitmap (see MapTransform.ClipExtent).</summary>
        public static void NativeMapTransformer_GetClipExtent(IntPtr self, out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            // Bottom becomes the minimum Y and Top the maximum, matching the slot order ZoomRect
            // gives ResetView.
            NLExtents clip = Transformer(self).ClipExtent();
            dMinViewX = clip.Left;
            dMaxViewX = clip.Right;
            dMinViewY = clip.Bottom;
            dMaxViewY = clip.Top;
        }

        public static void NativeMapTransformer_GetAdjustedDeviceRect(IntPtr self, IntPtr deviceRect)
        {
            Transformer(self).GetAdjustedDeviceRect(Rect(deviceRect));
        }

        public static bool NativeMapTransformer_IsInView__SWIG_0(IntPtr self, IntPtr loc, double dCushionRatio)
        {
            // The three location tests differ only in their arguments. This one passes the
            // caller's cushion with false, IsInViewClipRect passes it with true, and WorldIsInView
            // passes a zero cushion with false.
            return Transformer(self).IsInView(Location(loc), dCushionRatio, false);
        }

        public static bool NativeMapTransformer_IsInViewClipRect(IntPtr self, IntPtr loc, double dCushionRatio)
        {
            return Transformer(self).IsInView(Location(loc), dCushionRatio, true);
        }

        public static bool NativeMapTransformer_WorldIsInView(IntPtr self, IntPtr loc)
        {
            return Transformer(self).IsInView(Location(loc), 0.0, false);
        }

        /// <summary>Whether the world box meets the world clip extent.</summary>
        public static bool NativeMapTransformer_IsInView__SWIG_1(IntPtr self, IntPtr box)
        {
            return Transformer(self).ClipExtent().IsIntersectWith(Extents(box));
        }
        #endregion

        #region Conversions
        public static void NativeMapTransformer_WorldToView(IntPtr self, IntPtr worldCoord, IntPtr viewCoord)
        {
            NLLocation world = Location(worldCoord);
            double x = world.x, y = world.y, z = world.z;
            // The world values are copied into locals, so the world location is not changed. The
            // results are then written into the existing viewCoord object, so the same handle may
            // be passed for both.
            Transformer(self).WorldToView(ref x, ref y, ref z);
            NativeLocation_SetLocation__SWIG_0(viewCoord, x, y, z);
        }

        public static IntPtr NativeMapTransformer_ViewToWorld(IntPtr self, double dX, double dY)
        {
            // Returns a new location handle, which the caller frees with delete_NativeLocation.
            return NewObject(Transformer(self).ViewToWorld(dX, dY));
        }

        public static void NativeMapTransformer_ViewToDevice__SWIG_0(IntPtr self, IntPtr point, out int iX, out int iY)
        {
            Transformer(self).ViewToDevice(Location(point).x, Location(point).y, out iX, out iY);
        }

        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_1(IntPtr self, IntPtr point)
        {
            return NativeMapTransformer_ViewToDevice__SWIG_3(self, Location(point).x, Location(point).y);
        }

        public static void NativeMapTransformer_ViewToDevice__SWIG_2(IntPtr self, double dX, double dY, out int iX, out int iY)
        {
            Transformer(self).ViewToDevice(dX, dY, out iX, out iY);
        }

        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_3(IntPtr self, double dX, double dY)
        {
            double x, y;
            // Uses the double overload, so NewPoint converts the fractional device position with
            // MapTransform.Pixel.
            Transformer(self).ViewToDevice(dX, dY, out x, out y);
            return NewPoint(x, y);
        }

        /// <summary>The device rectangle of a view extent, left/top the smaller coordinates.</summary>
        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_4(IntPtr self, IntPtr extents)
        {
            NLExtents box = Extents(extents);
            int x1, y1, x2, y2;
            Transformer(self).ViewToDevice(box.Left, box.Top, out x1, out y1);
            Transformer(self).ViewToDevice(box.Right, box.Bottom, out x2, out y2);
            // Min and Max put the two converted corners in order. For example, corners (40, 90)
            // and (10, 20) give left 10, top 20, right 40 and bottom 90.
            return NewObject(new RectObject { left = Math.Min(x1, x2), top = Math.Min(y1, y2), right = Math.Max(x1, x2), bottom = Math.Max(y1, y2) });
        }

        public static int NativeMapTransformer_ViewToDeviceWidth(IntPtr self, double dWidth)
        {
            // Scales a length only, with no offset: 2.5 view units at Scale 4 become Pixel(10.0).
            // ViewToDeviceHeight uses the same Scale, so both axes share one factor.
            return MapTransform.Pixel(dWidth * Transformer(self).Scale);
        }

        public static int NativeMapTransformer_ViewToDeviceHeight(IntPtr self, double dHeight)
        {
            return MapTransform.Pixel(dHeight * Transformer(self).Scale);
        }

        public static void NativeMapTransformer_DeviceToView__SWIG_0(IntPtr self, int iX, int iY, out double dX, out double dY)
        {
            Transformer(self).DeviceToView(iX, iY, out dX, out dY);
        }

        public static void NativeMapTransformer_DeviceToView__SWIG_1(IntPtr self, IntPtr point, out double dX, out double dY)
        {
            PointObject device = GetObject<PointObject>(point);
            Transformer(self).DeviceToView(device.x, device.y, out dX, out dY);
        }

        public static void NativeMapTransformer_DeviceToView__SWIG_2(IntPtr self, IntPtr point, out double dX, out double dY)
        {
            // This overload reads the double x and y of an NLLocation, while DeviceToView__SWIG_1
            // reads the integer fields of a PointObject.
            Transformer(self).DeviceToView(Location(point).x, Location(point).y, out dX, out dY);
        }

        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_0(IntPtr self, int iX, int iY)
        {
            // Each DeviceToWorld overload returns a new handle the caller owns. SWIG_0 takes
            // integers, SWIG_1 a PointObject and SWIG_2 the x and y of an NLLocation.
            return NewObject(Transformer(self).DeviceToWorld(iX, iY));
        }

        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_1(IntPtr self, IntPtr point)
        {
            PointObject device = GetObject<PointObject>(point);
            return NewObject(Transformer(self).DeviceToWorld(device.x, device.y));
        }

        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_2(IntPtr self, IntPtr point)
        {
            return NewObject(Transformer(self).DeviceToWorld(Location(point).x, Location(point).y));
        }

        public static void NativeMapTransformer_WorldToDevice__SWIG_0(IntPtr self, double pointX, double pointY, out int iX, out int iY)
        {
            Transformer(self).WorldToDevice(pointX, pointY, out iX, out iY);
        }

        public static void NativeMapTransformer_WorldToDevice__SWIG_1(IntPtr self, IntPtr point, out int iX, out int iY)
        {
            Transformer(self).WorldToDevice(Location(point).x, Location(point).y, out iX, out iY);
        }

        public static IntPtr NativeMapTransformer_WorldToDevice__SWIG_2(IntPtr self, IntPtr point)
        {
            PointObject device = new PointObject();
            // The out arguments write straight into the new PointObject's fields before its handle
            // is made.
            Transformer(self).WorldToDevice(Location(point).x, Location(point).y, out device.x, out device.y);
            return NewObject(device);
        }
        #endregion

        #region Lines
        public static bool NativeMapTransformer_WorldToDeviceLineX__SWIG_0(IntPtr self, double dLoc1X, double dLoc1Y, double dLoc2X, double dLoc2Y, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            return Transformer(self).WorldToDeviceLine(dLoc1X, dLoc1Y, dLoc2X, dLoc2Y, bClip, out iX1, out iY1, out iX2, out iY2);
        }

        public static bool NativeMapTransformer_WorldToDeviceLineX__SWIG_1(IntPtr self, IntPtr loc1, IntPtr loc2, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            return Transformer(self).WorldToDeviceLine(Location(loc1).x, Location(loc1).y, Location(loc2).x, Location(loc2).y, bClip, out iX1, out iY1, out iX2, out iY2);
        }

        /// <summary>The world segment cut to the part that shows in the buffer; false (ends unchanged) when none does.</summary>
        public static bool NativeMapTransformer_ClipWorldLine(IntPtr self, double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            // Both ends are taken to view coordinates because ClipView works there. z is a scratch
            // value shared by both conversions, and its result is not used.
            double x1 = dInputX1, y1 = dInputY1, x2 = dInputX2, y2 = dInputY2, z = 0.0;
            Transformer(self).WorldToView(ref x1, ref y1, ref z);
            Transformer(self).WorldToView(ref x2, ref y2, ref z);
            // The fractions t0 and t1 found along the view segment are applied to the original
            // world ends, so the returned points are in world units.
            return ClipResult(Transformer(self).ClipView(x1, y1, x2, y2, out double t0, out double t1), t0, t1, dInputX1, dInputY1, dInputX2, dInputY2, out dX1, out dY1, out dX2, out dY2);
        }

        /// <summary>The view segment cut to the view clip; false (ends unchanged) when nothing is left.</summary>
        public static bool NativeMapTransformer_ClipViewLine(IntPtr self, double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            return ClipResult(Transformer(self).ClipView(dInputX1, dInputY1, dInputX2, dInputY2, out double t0, out double t1), t0, t1, dInputX1, dInputY1, dInputX2, dInputY2, out dX1, out dY1, out dX2, out dY2);
        }

        /// <summary>
        /// Interpolates both ends along the input segment. With ends (0, 0) and (10, 0), t0 = 0.2
        /// and t1 = 0.5 give (2, 0) and (5, 0). When nothing is visible, the fractions become 0 and
        /// 1, which reproduces the input ends exactly.
        /// </summary>
        private static bool ClipResult(bool visible, double t0, double t1, double x1, double y1, double x2, double y2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            if (!visible)
            {
                t0 = 0.0;
                t1 = 1.0;
            }
            dX1 = x1 + t0 * (x2 - x1);
            dY1 = y1 + t0 * (y2 - y1);
            dX2 = x1 + t1 * (x2 - x1);
            dY2 = y1 + t1 * (y2 - y1);
            return visible;
        }
        #endregion
    }
}
