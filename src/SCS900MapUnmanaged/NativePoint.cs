/*
 * Wraps a native point handle and records whether this wrapper owns the native memory. The x and y
 * properties read and write through NativeBridge calls on the stored pointer.
 */
using System;

namespace SCS900MapUnmanaged
{
    public class NativePoint : IDisposable
    {
        private IntPtr swigCPtr;
        protected bool swigCMemOwn;

        public bool IsNullPointer()
        {
            return this.swigCPtr == System.IntPtr.Zero;
        }

        public bool IsPointerOwner()
        {
            return this.swigCMemOwn;
        }

        /// <summary>
        /// After this call, Dispose and the finalizer only zero the pointer and leave the native
        /// object undeleted.
        /// </summary>
        public void GiveUpPointerOwnership()
        {
            this.swigCMemOwn = false;
        }

        public static NativePoint CreateNullPointer()
        {
            return new NativePoint(IntPtr.Zero, false);
        }

        public NativePoint(IntPtr cPtr, bool cMemoryOwn)
        {
            this.swigCMemOwn = cMemoryOwn;
            this.swigCPtr = cPtr;
        }

        /// <summary>
        /// A null wrapper yields IntPtr.Zero instead of throwing.
        /// </summary>
        public static IntPtr getCPtr(NativePoint obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }


        ~NativePoint()
        {
            Dispose();
        }



        /// <summary>
        /// Deletes the native point only when the pointer is non-zero and owned. The owner flag is
        /// cleared before the delete, and the pointer is zeroed in every case, so calling it again
        /// or from the finalizer frees nothing twice. SuppressFinalize stops a later finalizer run.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.swigCPtr != System.IntPtr.Zero)
            {
                if (this.swigCMemOwn)
                {
                    this.swigCMemOwn = false;
                    NativeBridge.delete_NativePoint(this.swigCPtr);
                }
            }
            this.swigCPtr = System.IntPtr.Zero;
            System.GC.SuppressFinalize(this);
        }

        public NativePoint()
            : this(NativeBridge.new_NativePoint(), true)
        {
        }

        public int x
        {
            set
            {
                NativeBridge.NativePoint_x_set(this.swigCPtr, value);
            }
            get
            {
                return NativeBridge.NativePoint_x_get(this.swigCPtr);
            }
        }
        public int y
        {
            set
            {
                NativeBridge.NativePoint_y_set(this.swigCPtr, value);
            }
            get
            {
                return NativeBridge.NativePoint_y_get(this.swigCPtr);
            }
        }
    }

}
