using System;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// A 3DFACE entity of a DXF file: a triangle (or quadrilateral) of the design surface.
    /// </summary>
    public class NativeDxfFace
    {
        public NativeDxfFace(IntPtr cPtr, bool cMemoryOwn)
        {
            throw new NotImplementedException(); // GEN
        }
        /// <summary>3, or 4 when the fourth corner differs from the third.</summary>
        public int GetVertexCount()
        {
            throw new NotImplementedException(); // GEN
        }
        public NativeDxfLocation GetVertexWcsLoc(int index)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
