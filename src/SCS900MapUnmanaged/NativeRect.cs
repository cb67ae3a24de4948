using System;

namespace SCS900MapUnmanaged
{
    public class NativeRect : IDisposable
    {
        public NativeRect()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeRect(IntPtr cPtr, bool cMemoryOwn)
        {
            throw new NotImplementedException(); // GEN
        }
        public static IntPtr getCPtr(NativeRect obj)
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        public int left { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public int top { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public int right { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public int bottom { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
    }
}
