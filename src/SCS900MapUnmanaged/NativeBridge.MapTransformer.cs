using System;

namespace SCS900MapUnmanaged
{
    /// <summary>
    /// The map transformer functions of the native layer (see NativeBridge).
    /// </summary>
    internal static partial class NativeBridge
    {
        public static void NativeMapTransformer_BufferRatio(IntPtr self, double dValue)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_ClipViewLine(IntPtr self, double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_ClipWorldLine(IntPtr self, double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_DeviceToView__SWIG_0(IntPtr self, int iX, int iY, out double dX, out double dY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_DeviceToView__SWIG_1(IntPtr self, IntPtr point, out double dX, out double dY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_DeviceToView__SWIG_2(IntPtr self, IntPtr point, out double dX, out double dY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_0(IntPtr self, int iX, int iY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_1(IntPtr self, IntPtr point)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_DeviceToWorld__SWIG_2(IntPtr self, IntPtr point)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_GetAdjustedDeviceRect(IntPtr self, IntPtr deviceRect)
        {
            throw new NotImplementedException(); // GEN
        }
        public static int NativeMapTransformer_GetBufferDeviceX(IntPtr self)
        {
            throw new NotImplementedException(); // GEN
        }
        public static int NativeMapTransformer_GetBufferDeviceY(IntPtr self)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_GetClipExtent(IntPtr self, out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_GetViewExtent(IntPtr self, out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_IsInViewClipRect(IntPtr self, IntPtr loc, double dCushionRatio)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_IsInView__SWIG_0(IntPtr self, IntPtr loc, double dCushionRatio)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_IsInView__SWIG_1(IntPtr self, IntPtr box)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_IsInitialized(IntPtr self)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_MirrorX(IntPtr self, bool bMirror)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_MirrorY(IntPtr self, bool bMirror)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_Pan(IntPtr self, IntPtr deviceRect, double right, double up)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ResetView(IntPtr self, IntPtr deviceRect, double dMinX, double dMaxX, double dMinY, double dMaxY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ResetWithOffset(IntPtr self, IntPtr deviceRect, IntPtr point1, IntPtr point2)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_SetProjectionTransformer(IntPtr self, CoordinateTransformDelegate plane2geoFunc, CoordinateTransformDelegate geo2planeFunc)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_SetRotation(IntPtr self, bool bRotate)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_SetRotationAngle(IntPtr self, double dAng, double x, double y)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_SetViewInGeodeticCoord(IntPtr self, bool bViewInGeodeticCoord)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_UnInitialize(IntPtr self)
        {
            throw new NotImplementedException(); // GEN
        }
        public static int NativeMapTransformer_ViewToDeviceHeight(IntPtr self, double dHeight)
        {
            throw new NotImplementedException(); // GEN
        }
        public static int NativeMapTransformer_ViewToDeviceWidth(IntPtr self, double dWidth)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ViewToDevice__SWIG_0(IntPtr self, IntPtr point, out int iX, out int iY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_1(IntPtr self, IntPtr point)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ViewToDevice__SWIG_2(IntPtr self, double dX, double dY, out int iX, out int iY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_3(IntPtr self, double dX, double dY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_ViewToDevice__SWIG_4(IntPtr self, IntPtr extents)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_ViewToWorld(IntPtr self, double dX, double dY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_WorldIsInView(IntPtr self, IntPtr loc)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_WorldToDeviceLineX__SWIG_0(IntPtr self, double dLoc1X, double dLoc1Y, double dLoc2X, double dLoc2Y, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            throw new NotImplementedException(); // GEN
        }
        public static bool NativeMapTransformer_WorldToDeviceLineX__SWIG_1(IntPtr self, IntPtr loc1, IntPtr loc2, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_WorldToDevice__SWIG_0(IntPtr self, double pointX, double pointY, out int iX, out int iY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_WorldToDevice__SWIG_1(IntPtr self, IntPtr point, out int iX, out int iY)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr NativeMapTransformer_WorldToDevice__SWIG_2(IntPtr self, IntPtr point)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_WorldToView(IntPtr self, IntPtr worldCoord, IntPtr viewCoord)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ZoomIn(IntPtr self, IntPtr deviceRect, double scale)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ZoomOut(IntPtr self, IntPtr deviceRect, double scale)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void NativeMapTransformer_ZoomRect(IntPtr self, IntPtr deviceRect, IntPtr extents)
        {
            throw new NotImplementedException(); // GEN
        }
        public static void delete_NativeMapTransformer(IntPtr self)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr new_NativeMapTransformer__SWIG_0()
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr new_NativeMapTransformer__SWIG_1(IntPtr transformer)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
