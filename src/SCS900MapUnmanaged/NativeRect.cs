/*
 * Wraps a native rectangle reached through NativeBridge: the edge properties read and write its
 * fields through the held pointer, and Dispose or the finalizer deletes it only when this wrapper
 * owns it.
 */
using System;

namespace SCS900MapUnmanaged
{
    /// <summary>A device rectangle (pixels, y down) held by the native layer.</summary>
    public class NativeRect : IDisposable
    {
        private IntPtr swigCPtr;
        /// <summary>
        /// When true, Dispose deletes the native object; it is cleared first so a later Dispose
        /// cannot delete it twice.
        /// </summary>
        protected bool swigCMemOwn;

        /// <summary>
        /// Wraps an existing native pointer without creating anything; cMemoryOwn decides whether
        /// this wrapper deletes it.
        /// </summary>
        public NativeRect(IntPtr cPtr, bool cMemoryOwn)
        {
            this.swigCMemOwn = cMemoryOwn;
            this.swigCPtr = cPtr;
        }

        public static IntPtr getCPtr(NativeRect obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }

        ~NativeRect()
        {
            Dispose();
        }

        /// <summary>
        /// Repeat calls do nothing, since the pointer is zero after the first; SuppressFinalize
        /// keeps the finalizer from running it again.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.swigCPtr != IntPtr.Zero)
            {
                if (this.swigCMemOwn)
                {
                    this.swigCMemOwn = false;
                    NativeBridge.delete_NativeRect(this.swigCPtr);
                }
            }
            this.swigCPtr = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Creates a new native rectangle that this wrapper owns.
        /// </summary>
        public NativeRect()
            : this(NativeBridge.new_NativeRect(), true)
        {
        }

        /// <summary>
        /// No value is cached here: every get and set goes to the native object.
        /// </summary>
        public int left
        {
            set { NativeBridge.NativeRect_left_set(this.swigCPtr, value); }
            get { return NativeBridge.NativeRect_left_get(this.swigCPtr); }
        }

        public int top
        {
            set { NativeBridge.NativeRect_top_set(this.swigCPtr, value); }
            get { return NativeBridge.NativeRect_top_get(this.swigCPtr); }
        }

        public int right
        {
            set { NativeBridge.NativeRect_right_set(this.swigCPtr, value); }
            get { return NativeBridge.NativeRect_right_get(this.swigCPtr); }
        }

        public int bottom
        {
            set { NativeBridge.NativeRect_bottom_set(this.swigCPtr, value); }
            get { return NativeBridge.NativeRect_bottom_get(this.swigCPtr); }
        }
    }
}
