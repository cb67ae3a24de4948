using Brimeto.Notelib;

namespace SCS900DxfUnmanaged
{
    /// <summary>The extent of the entities of a DXF file, in its units (y up).</summary>
    public class NativeDxfExtents
    {
        private readonly NLExtents m_extents;

        internal NativeDxfExtents(NLExtents extents)
        {
            m_extents = extents;
        }

        public NativeDxfLocation GetTopLeft()
        {
            return new NativeDxfLocation(m_extents.Left, m_extents.Top, 0.0);
        }

        public NativeDxfLocation GetBottomRight()
        {
            return new NativeDxfLocation(m_extents.Right, m_extents.Bottom, 0.0);
        }

        public bool IsEmpty()
        {
            return m_extents.IsEmpty();
        }
    }
}
