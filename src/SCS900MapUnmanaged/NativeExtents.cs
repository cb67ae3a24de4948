/*
 * Wraps a native extents object held by pointer and forwards each operation to NativeBridge. The
 * ownership flag decides whether Dispose, or the finalizer, deletes the native object; wrappers
 * made by the public constructors own theirs. After Dispose the pointer is zero, and any later
 * call passes that zero pointer on to NativeBridge.
 */
using System;

namespace SCS900MapUnmanaged {
using System;

public class NativeExtents : IDisposable {
  private IntPtr swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object; GiveUpPointerOwnership clears it so
  /// another owner frees it.
  /// </summary>
  protected bool swigCMemOwn;
  
  public bool IsNullPointer() {
    return swigCPtr == IntPtr.Zero;
  }
  
  public bool IsPointerOwner() {
    return swigCMemOwn;
  }
  
  public void GiveUpPointerOwnership() {
    swigCMemOwn = false;
  }
  
  /// <summary>
  /// A wrapper around a zero pointer that owns nothing, so disposing it does nothing.
  /// </summary>
  public static NativeExtents CreateNullPointer() {
    return new NativeExtents(IntPtr.Zero, false);
  }

  public NativeExtents(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public static IntPtr getCPtr(NativeExtents obj) {
    // A null wrapper maps to a zero pointer, which lets native calls accept a missing argument.
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~NativeExtents() {
    Dispose();
  }

  public virtual void Dispose() {
    if(swigCPtr != IntPtr.Zero) {
      if(swigCMemOwn) {
        // Ownership is cleared before the native delete, so a second Dispose or the finalizer
        // cannot delete the same object again.
        swigCMemOwn = false;
        NativeBridge.delete_NativeExtents(swigCPtr);
      }
      // Non-owned pointers are only forgotten, not freed.
      swigCPtr = IntPtr.Zero;
    }
    // Once disposed, the finalizer no longer runs for this wrapper.
    GC.SuppressFinalize(this);
  }

  public NativeExtents() : this(NativeBridge.new_NativeExtents__SWIG_0(), true) {
  }

  public NativeExtents(double top, double bottom, double left, double right) : this(NativeBridge.new_NativeExtents__SWIG_1(top, bottom, left, right), true) {
  }

  /// <summary>
  /// Creates an owned native copy of arg0; a null arg0 is passed on as a zero pointer.
  /// </summary>
  public NativeExtents(NativeExtents arg0) : this(NativeBridge.new_NativeExtents__SWIG_2(NativeExtents.getCPtr(arg0)), true) {
  }

  public NativeLocation GetTopLeft() {
    // Each corner comes back as a new owned NativeLocation, so callers should dispose it to free
    // its native memory promptly.
    NativeLocation ret = new NativeLocation(NativeBridge.NativeExtents_GetTopLeft(swigCPtr), true);
    return ret;
  }

  public NativeLocation GetTopRight() {
    NativeLocation ret = new NativeLocation(NativeBridge.NativeExtents_GetTopRight(swigCPtr), true);
    return ret;
  }

  public NativeLocation GetBottomLeft() {
    NativeLocation ret = new NativeLocation(NativeBridge.NativeExtents_GetBottomLeft(swigCPtr), true);
    return ret;
  }

  public NativeLocation GetBottomRight() {
    NativeLocation ret = new NativeLocation(NativeBridge.NativeExtents_GetBottomRight(swigCPtr), true);
    return ret;
  }

  public void SetExtents(double top, double bottom, double left, double right) {
    NativeBridge.NativeExtents_SetExtents(swigCPtr, top, bottom, left, right);
  }

  public void UnionExtents(NativeExtents newExtents) {
    NativeBridge.NativeExtents_UnionExtents(swigCPtr, NativeExtents.getCPtr(newExtents));
  }

  public void AddPoint(NativeLocation loc) {
    NativeBridge.NativeExtents_AddPoint__SWIG_0(swigCPtr, NativeLocation.getCPtr(loc));
  }

  public void AddPoint(double x, double y, double z) {
    NativeBridge.NativeExtents_AddPoint__SWIG_1(swigCPtr, x, y, z);
  }

  public void AdjustBorder(double dValue) {
    NativeBridge.NativeExtents_AdjustBorder(swigCPtr, dValue);
  }

  public void AdjustMins(double dX, double dY) {
    NativeBridge.NativeExtents_AdjustMins(swigCPtr, dX, dY);
  }

  public void InflateExtents(double dX, double dY) {
    NativeBridge.NativeExtents_InflateExtents(swigCPtr, dX, dY);
  }

  public void DeflateExtents(double dX, double dY) {
    NativeBridge.NativeExtents_DeflateExtents(swigCPtr, dX, dY);
  }

  public void GetExtent(out double dLeft, out double dTop, out double dRight, out double dBottom) {
    NativeBridge.NativeExtents_GetExtent(swigCPtr, out dLeft, out dTop, out dRight, out dBottom);
  }

  public bool IsPointWithinExtents(double dx, double dy) {
    bool ret = NativeBridge.NativeExtents_IsPointWithinExtents__SWIG_0(swigCPtr, dx, dy);
    return ret;
  }

  public bool IsPointWithinExtents(NativeLocation loc) {
    bool ret = NativeBridge.NativeExtents_IsPointWithinExtents__SWIG_1(swigCPtr, NativeLocation.getCPtr(loc));
    return ret;
  }

  public bool IsPointWithinExtents(NativeLocation loc, double dFudgeFactor) {
    bool ret = NativeBridge.NativeExtents_IsPointWithinExtents__SWIG_2(swigCPtr, NativeLocation.getCPtr(loc), dFudgeFactor);
    return ret;
  }

  public bool IsPointWithinExtents(NativeLocation loc, double x, double y) {
    bool ret = NativeBridge.NativeExtents_IsPointWithinExtents__SWIG_3(swigCPtr, NativeLocation.getCPtr(loc), x, y);
    return ret;
  }

  public bool IsEmpty() {
    bool ret = NativeBridge.NativeExtents_IsEmpty(swigCPtr);
    return ret;
  }

}
}
