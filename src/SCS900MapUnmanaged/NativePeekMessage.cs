/*
 * Wraps a native message-peeking object by pointer, with the same owned and non-owned disposal
 * rules as the other native wrappers; Reset and PeekMessage forward straight to NativeBridge and
 * return its result.
 */
using System;

namespace SCS900MapUnmanaged {
using System;

public class NativePeekMessage : IDisposable {
  private IntPtr swigCPtr;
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
  
  public static NativePeekMessage CreateNullPointer() {
    return new NativePeekMessage(IntPtr.Zero, false);
  }

  public NativePeekMessage(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = cPtr;
  }

  public static IntPtr getCPtr(NativePeekMessage obj) {
    return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
  }

  ~NativePeekMessage() {
    Dispose();
  }

  public virtual void Dispose() {
    if(swigCPtr != IntPtr.Zero) {
      // Only an owning wrapper deletes the native object, and the flag is cleared first so it is
      // deleted once.
      if(swigCMemOwn) {
        swigCMemOwn = false;
        NativeBridge.delete_NativePeekMessage(swigCPtr);
      }
      swigCPtr = IntPtr.Zero;
    }
    GC.SuppressFinalize(this);
  }

  public NativePeekMessage() : this(NativeBridge.new_NativePeekMessage(), true) {
  }

  public void Reset() {
    NativeBridge.NativePeekMessage_Reset(swigCPtr);
  }

  public bool PeekMessage() {
    bool ret = NativeBridge.NativePeekMessage_PeekMessage(swigCPtr);
    return ret;
  }

}
}
