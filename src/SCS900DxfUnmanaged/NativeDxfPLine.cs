using System;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// A LINE, LWPOLYLINE or POLYLINE entity. A closed polyline repeats its first vertex at the end.
    /// </summary>
    public class NativeDxfPLine : NativeDxfEntity
    {
        public NativeDxfPLine(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>The first extended-data string of the entity; empty when it has none.</summary>
        public string GetName()
        {
            return m_data.Name;
        }

        public int GetVertexCount()
        {
            return m_data.Vertices.Count;
        }

        public NativeDxfLocation GetVertexWcsLoc(int index)
        {
            return new NativeDxfLocation(m_data.Vertices[index]);
        }
    }
}
