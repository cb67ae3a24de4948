using System;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// A 3DFACE entity of a DXF file: a triangle (or quadrilateral) of the design surface.
    /// </summary>
    public class NativeDxfFace : NativeDxfEntity
    {
        public NativeDxfFace(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>3, or 4 when the fourth corner differs from the third.</summary>
        public int GetVertexCount()
        {
            return m_data.FaceVertexCount();
        }

        public NativeDxfLocation GetVertexWcsLoc(int index)
        {
            return new NativeDxfLocation(m_data.Vertices[index]);
        }
    }
}
