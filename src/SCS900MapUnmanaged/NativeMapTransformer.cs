/*
 * Wraps a native map transformer held as a raw pointer and forwards each call to the matching
 * NativeBridge function, passing that pointer and the pointers of any native argument objects.
 * swigCMemOwn records whether this wrapper must delete the native object. Dispose deletes it only
 * when it is owned and then zeroes the pointer, and the finalizer runs the same Dispose. Methods
 * that return NativePoint, NativeLocation or NativeRect wrap the pointer NativeBridge returns in a
 * new wrapper marked as owner. Conversions between world, view and device coordinates, and view
 * changes such as zoom, pan, rotation and mirroring, all run in native code.
 */
namespace SCS900MapUnmanaged
{
    using System;

    public class NativeMapTransformer : IDisposable
    {
        /// <summary>
        /// Address of the native object. It is IntPtr.Zero for a null wrapper and after Dispose.
        /// Every forwarding method passes it as is, so a call made after Dispose hands a zero
        /// pointer to NativeBridge.
        /// </summary>
        private IntPtr swigCPtr;
        /// <summary>
        /// True when this wrapper must delete the native object. Dispose and GiveUpPointerOwnership
        /// clear it, and the constructors set it.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// Returns a wrapper with a zero pointer and no ownership. IsNullPointer reports true for
        /// it, and its Dispose deletes nothing.
        /// </summary>
        public static NativeMapTransformer CreateNullPointer()
        {
            return new NativeMapTransformer(IntPtr.Zero, false);
        }

        /// <summary>
        /// Can run more than once. The owner flag is cleared before the delete call and the pointer
        /// is zeroed after it, so a second call finds IntPtr.Zero and only suppresses finalization.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.swigCPtr != IntPtr.Zero)
            {
                if (this.swigCMemOwn)
                {
                    this.swigCMemOwn = false;
                    NativeBridge.delete_NativeMapTransformer(this.swigCPtr);
                }
                this.swigCPtr = IntPtr.Zero;
            }
            // Runs for null and non-owning wrappers too, so the finalizer never calls Dispose a
            // second time once Dispose has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Covers a wrapper that was never disposed, so an owned native object is still deleted
        /// when the wrapper is collected.
        /// </summary>
        ~NativeMapTransformer()
        {
            this.Dispose();
        }

        /// <summary>
        /// After this call, Dispose and the finalizer zero the pointer but leave the native object
        /// alive, so some other owner must delete it.
        /// </summary>
        public void GiveUpPointerOwnership()
        {
            this.swigCMemOwn = false;
        }

        /// <summary>
        /// Gives the pointer to pass to NativeBridge. A null reference maps to IntPtr.Zero,
        /// otherwise the stored pointer is returned whether or not this wrapper owns it.
        /// </summary>
        public static IntPtr getCPtr(NativeMapTransformer obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }

        /// <summary>
        /// Allocates a new native transformer and takes ownership of it.
        /// </summary>
        public NativeMapTransformer() : this(NativeBridge.new_NativeMapTransformer__SWIG_0(), true)
        {
        }

        /// <summary>
        /// Wraps the object returned by the native constructor that receives the given
        /// transformer's pointer, or IntPtr.Zero when transformer is null. This wrapper owns the
        /// result, not the source.
        /// </summary>
        public NativeMapTransformer(NativeMapTransformer transformer) : this(NativeBridge.new_NativeMapTransformer__SWIG_1(getCPtr(transformer)), true)
        {
        }

        /// <summary>
        /// cMemoryOwn decides whether Dispose deletes cPtr. Passing true for a pointer that another
        /// wrapper also owns makes both wrappers delete the same native object.
        /// </summary>
        public NativeMapTransformer(IntPtr cPtr, bool cMemoryOwn)
        {
            this.swigCMemOwn = cMemoryOwn;
            this.swigCPtr = cPtr;
        }

        public void ResetView(NativeRect deviceRect, double dMinX, double dMaxX, double dMinY, double dMaxY)
        {
            NativeBridge.NativeMapTransformer_ResetView(this.swigCPtr, NativeRect.getCPtr(deviceRect), dMinX, dMaxX, dMinY, dMaxY);
        }

        /// <summary>
        /// The four out values come back from the native call in device units. bClip is forwarded
        /// unchanged, and the bool result is whatever the native call returns.
        /// </summary>
        public bool WorldToDeviceLineX(double dLoc1X, double dLoc1Y, double dLoc2X, double dLoc2Y, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            return NativeBridge.NativeMapTransformer_WorldToDeviceLineX__SWIG_0(this.swigCPtr, dLoc1X, dLoc1Y, dLoc2X, dLoc2Y, out iX1, out iY1, out iX2, out iY2, bClip);
        }

        public bool WorldToDeviceLineX(NativeLocation loc1, NativeLocation loc2, out int iX1, out int iY1, out int iX2, out int iY2, bool bClip)
        {
            return NativeBridge.NativeMapTransformer_WorldToDeviceLineX__SWIG_1(this.swigCPtr, NativeLocation.getCPtr(loc1), NativeLocation.getCPtr(loc2), out iX1, out iY1, out iX2, out iY2, bClip);
        }

        public void MirrorX(bool bMirror)
        {
            NativeBridge.NativeMapTransformer_MirrorX(this.swigCPtr, bMirror);
        }

        public void MirrorY(bool bMirror)
        {
            NativeBridge.NativeMapTransformer_MirrorY(this.swigCPtr, bMirror);
        }

        public void GetAdjustedDeviceRect(NativeRect deviceRect)
        {
            NativeBridge.NativeMapTransformer_GetAdjustedDeviceRect(this.swigCPtr, NativeRect.getCPtr(deviceRect));
        }

        /// <summary>
        /// dCushionRatio goes straight to native code, which alone decides how much the tested view
        /// area is widened.
        /// </summary>
        public bool IsInView(NativeLocation loc, double dCushionRatio)
        {
            return NativeBridge.NativeMapTransformer_IsInView__SWIG_0(this.swigCPtr, NativeLocation.getCPtr(loc), dCushionRatio);
        }

        public bool IsInView(NativeExtents box)
        {
            return NativeBridge.NativeMapTransformer_IsInView__SWIG_1(this.swigCPtr, NativeExtents.getCPtr(box));
        }

        public bool IsInViewClipRect(NativeLocation loc, double dCushionRatio)
        {
            return NativeBridge.NativeMapTransformer_IsInViewClipRect(this.swigCPtr, NativeLocation.getCPtr(loc), dCushionRatio);
        }

        public bool WorldIsInView(NativeLocation loc)
        {
            return NativeBridge.NativeMapTransformer_WorldIsInView(this.swigCPtr, NativeLocation.getCPtr(loc));
        }

        public void DeviceToView(int iX, int iY, out double dX, out double dY)
        {
            NativeBridge.NativeMapTransformer_DeviceToView__SWIG_0(this.swigCPtr, iX, iY, out dX, out dY);
        }

        public void DeviceToView(NativePoint point, out double dX, out double dY)
        {
            NativeBridge.NativeMapTransformer_DeviceToView__SWIG_1(this.swigCPtr, NativePoint.getCPtr(point), out dX, out dY);
        }

        public void DeviceToView(NativeLocation point, out double dX, out double dY)
        {
            NativeBridge.NativeMapTransformer_DeviceToView__SWIG_2(this.swigCPtr, NativeLocation.getCPtr(point), out dX, out dY);
        }

        public void ViewToDevice(NativeLocation point, out int iX, out int iY)
        {
            NativeBridge.NativeMapTransformer_ViewToDevice__SWIG_0(this.swigCPtr, NativeLocation.getCPtr(point), out iX, out iY);
        }

        /// <summary>
        /// Each call to a returning overload allocates a new native point owned by the returned
        /// wrapper. Disposing that wrapper frees the native memory at once instead of waiting for
        /// the finalizer.
        /// </summary>
        public NativePoint ViewToDevice(NativeLocation point)
        {
            return new NativePoint(NativeBridge.NativeMapTransformer_ViewToDevice__SWIG_1(this.swigCPtr, NativeLocation.getCPtr(point)), true);
        }

        public void ViewToDevice(double dX, double dY, out int iX, out int iY)
        {
            NativeBridge.NativeMapTransformer_ViewToDevice__SWIG_2(this.swigCPtr, dX, dY, out iX, out iY);
        }

        public NativePoint ViewToDevice(double dX, double dY)
        {
            return new NativePoint(NativeBridge.NativeMapTransformer_ViewToDevice__SWIG_3(this.swigCPtr, dX, dY), true);
        }

        public NativeRect ViewToDevice(NativeExtents extents)
        {
            return new NativeRect(NativeBridge.NativeMapTransformer_ViewToDevice__SWIG_4(this.swigCPtr, NativeExtents.getCPtr(extents)), true);
        }

        public int ViewToDeviceHeight(double dHeight)
        {
            return NativeBridge.NativeMapTransformer_ViewToDeviceHeight(this.swigCPtr, dHeight);
        }

        public int ViewToDeviceWidth(double dWidth)
        {
            return NativeBridge.NativeMapTransformer_ViewToDeviceWidth(this.swigCPtr, dWidth);
        }

        /// <summary>
        /// Each call returns a newly owned NativeLocation. Calling it repeatedly, for example once
        /// per vertex, allocates native memory that stays in use until each wrapper is disposed or
        /// finalized.
        /// </summary>
        public NativeLocation DeviceToWorld(int iX, int iY)
        {
            return new NativeLocation(NativeBridge.NativeMapTransformer_DeviceToWorld__SWIG_0(this.swigCPtr, iX, iY), true);
        }

        public NativeLocation DeviceToWorld(NativePoint point)
        {
            return new NativeLocation(NativeBridge.NativeMapTransformer_DeviceToWorld__SWIG_1(this.swigCPtr, NativePoint.getCPtr(point)), true);
        }

        public NativeLocation DeviceToWorld(NativeLocation point)
        {
            return new NativeLocation(NativeBridge.NativeMapTransformer_DeviceToWorld__SWIG_2(this.swigCPtr, NativeLocation.getCPtr(point)), true);
        }

        public void WorldToDevice(double pointX, double pointY, out int iX, out int iY)
        {
            NativeBridge.NativeMapTransformer_WorldToDevice__SWIG_0(this.swigCPtr, pointX, pointY, out iX, out iY);
        }

        public void WorldToDevice(NativeLocation point, out int iX, out int iY)
        {
            NativeBridge.NativeMapTransformer_WorldToDevice__SWIG_1(this.swigCPtr, NativeLocation.getCPtr(point), out iX, out iY);
        }

        public NativePoint WorldToDevice(NativeLocation point)
        {
            return new NativePoint(NativeBridge.NativeMapTransformer_WorldToDevice__SWIG_2(this.swigCPtr, NativeLocation.getCPtr(point)), true);
        }

        /// <summary>
        /// Writes into the caller's viewCoord instead of returning a new object, so viewCoord must
        /// wrap a live native location that the caller still owns.
        /// </summary>
        public void WorldToView(NativeLocation worldCoord, NativeLocation viewCoord)
        {
            NativeBridge.NativeMapTransformer_WorldToView(this.swigCPtr, NativeLocation.getCPtr(worldCoord), NativeLocation.getCPtr(viewCoord));
        }

        public NativeLocation ViewToWorld(double dX, double dY)
        {
            return new NativeLocation(NativeBridge.NativeMapTransformer_ViewToWorld(this.swigCPtr, dX, dY), true);
        }

        /// <summary>
        /// The input endpoints are passed by value. The clipped endpoints come back through the out
        /// parameters, and the bool is the native result.
        /// </summary>
        public bool ClipWorldLine(double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            return NativeBridge.NativeMapTransformer_ClipWorldLine(this.swigCPtr, dInputX1, dInputY1, dInputX2, dInputY2, out dX1, out dY1, out dX2, out dY2);
        }

        public bool ClipViewLine(double dInputX1, double dInputY1, double dInputX2, double dInputY2, out double dX1, out double dY1, out double dX2, out double dY2)
        {
            return NativeBridge.NativeMapTransformer_ClipViewLine(this.swigCPtr, dInputX1, dInputY1, dInputX2, dInputY2, out dX1, out dY1, out dX2, out dY2);
        }

        public void ZoomIn(NativeRect deviceRect, double scale)
        {
            NativeBridge.NativeMapTransformer_ZoomIn(this.swigCPtr, NativeRect.getCPtr(deviceRect), scale);
        }

        public void ZoomOut(NativeRect deviceRect, double scale)
        {
            NativeBridge.NativeMapTransformer_ZoomOut(this.swigCPtr, NativeRect.getCPtr(deviceRect), scale);
        }

        public void ZoomRect(NativeRect deviceRect, NativeExtents extents)
        {
            NativeBridge.NativeMapTransformer_ZoomRect(this.swigCPtr, NativeRect.getCPtr(deviceRect), NativeExtents.getCPtr(extents));
        }

        public void Pan(NativeRect deviceRect, double right, double up)
        {
            NativeBridge.NativeMapTransformer_Pan(this.swigCPtr, NativeRect.getCPtr(deviceRect), right, up);
        }

        /// <summary>
        /// Both of these act only on the native object. The wrapper's pointer and ownership are
        /// unchanged, so UnInitialize frees nothing.
        /// </summary>
        public bool IsInitialized()
        {
            return NativeBridge.NativeMapTransformer_IsInitialized(this.swigCPtr);
        }

        public void UnInitialize()
        {
            NativeBridge.NativeMapTransformer_UnInitialize(this.swigCPtr);
        }

        public void SetViewInGeodeticCoord(bool bViewInGeodeticCoord)
        {
            NativeBridge.NativeMapTransformer_SetViewInGeodeticCoord(this.swigCPtr, bViewInGeodeticCoord);
        }

        public void SetRotation(bool bRotate)
        {
            NativeBridge.NativeMapTransformer_SetRotation(this.swigCPtr, bRotate);
        }

        public void SetRotationAngle(double dAng, double x, double y)
        {
            NativeBridge.NativeMapTransformer_SetRotationAngle(this.swigCPtr, dAng, x, y);
        }

        /// <summary>
        /// Both delegates are marshaled to native function pointers. If native code keeps them, the
        /// caller must keep the delegate objects referenced, because the function pointers alone do
        /// not stop the garbage collector from collecting them.
        /// </summary>
        public void SetProjectionTransformer(CoordinateTransformDelegate plane2geoFunc, CoordinateTransformDelegate geo2planeFunc)
        {
            NativeBridge.NativeMapTransformer_SetProjectionTransformer(this.swigCPtr, plane2geoFunc, geo2planeFunc);
        }

        /// <summary>
        /// The four extents are read from native state into the out parameters in the order min X,
        /// max X, min Y, max Y. GetClipExtent below uses the same order.
        /// </summary>
        public void GetViewExtent(out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            NativeBridge.NativeMapTransformer_GetViewExtent(this.swigCPtr, out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
        }

        public void GetClipExtent(out double dMinViewX, out double dMaxViewX, out double dMinViewY, out double dMaxViewY)
        {
            NativeBridge.NativeMapTransformer_GetClipExtent(this.swigCPtr, out dMinViewX, out dMaxViewX, out dMinViewY, out dMaxViewY);
        }

        /// <summary>
        /// True for a wrapper from CreateNullPointer, for one built from a zero pointer, and for
        /// any wrapper after Dispose.
        /// </summary>
        public bool IsNullPointer()
        {
            return (this.swigCPtr == IntPtr.Zero);
        }

        /// <summary>
        /// Reports only the flag. It is false after Dispose, after GiveUpPointerOwnership, and for
        /// wrappers built with cMemoryOwn set to false.
        /// </summary>
        public bool IsPointerOwner()
        {
            return this.swigCMemOwn;
        }

        /// <summary>
        /// Only forwards the value; the buffer sizes read by the two getters below come from native
        /// state.
        /// </summary>
        public void BufferRatio(double dValue)
        {
            NativeBridge.NativeMapTransformer_BufferRatio(this.swigCPtr, dValue);
        }

        public int GetBufferDeviceX()
        {
            return NativeBridge.NativeMapTransformer_GetBufferDeviceX(this.swigCPtr);
        }

        public int GetBufferDeviceY()
        {
            return NativeBridge.NativeMapTransformer_GetBufferDeviceY(this.swigCPtr);
        }

        /// <summary>
        /// The device rect and both points are passed as pointers to their native objects. The
        /// caller keeps ownership of all three.
        /// </summary>
        public void ResetWithOffset(NativeRect deviceRect, NativePoint point1, NativePoint point2)
        {
            NativeBridge.NativeMapTransformer_ResetWithOffset(this.swigCPtr, NativeRect.getCPtr(deviceRect), NativePoint.getCPtr(point1), NativePoint.getCPtr(point2));
        }
    }
}
