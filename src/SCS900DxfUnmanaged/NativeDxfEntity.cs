using System;
using SCS900MapUnmanaged;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// An entity of a DXF file. Its pointer is a handle to the native entity, which belongs to its
    /// NativeDxfFile: the typed wrappers (NativeDxfPLine, NativeDxfArc, ...) made from getCPtr are
    /// views on the same entity, and cMemoryOwn frees nothing.
    /// </summary>
    public class NativeDxfEntity
    {
        private IntPtr swigCPtr;
        internal readonly DxfEntityData m_data;

        public NativeDxfEntity(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCPtr = cPtr;
            m_data = NativeBridge.GetObject<DxfEntityData>(cPtr);
        }

        public static IntPtr getCPtr(NativeDxfEntity obj)
        {
            return (obj == null) ? IntPtr.Zero : obj.swigCPtr;
        }

        public CPDxfRecType GetRecType()
        {
            return m_data.Type;
        }
    }
}
