using System;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// An ARC entity: counter-clockwise from its start angle to its end angle about its centre.
    /// </summary>
    public class NativeDxfArc : NativeDxfEntity
    {
        public NativeDxfArc(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        /// <summary>The first extended-data string of the entity; empty when it has none.</summary>
        public string GetName()
        {
            return m_data.Name;
        }
    }
}
