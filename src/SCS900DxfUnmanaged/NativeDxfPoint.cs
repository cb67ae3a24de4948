/*
 * Wraps a POINT entity; its location is the first vertex, which ReadEntity fills from codes 10, 20
 * and 30.
 */
using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfPoint : NativeDxfEntity
    {
        public NativeDxfPoint(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public NativeDxfLocation GetLocation()
        {
            return new NativeDxfLocation(m_data.Vertices[0]);
        }
    }
}
