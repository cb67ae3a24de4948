namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// Goes over the entities of a file in file order; with bVisibleOnly only over those on layers
    /// that are not frozen.
    /// </summary>
    public class NativeDxfObjectIterator
    {
        private readonly NativeDxfFile m_file;
        private readonly bool m_bVisibleOnly;
        private int m_index;

        public NativeDxfObjectIterator(NativeDxfFile file, bool bVisibleOnly)
        {
            m_file = file;
            m_bVisibleOnly = bVisibleOnly;
        }

        public void StartIterate()
        {
            m_index = 0;
        }

        /// <summary>The next entity, or null at the end.</summary>
        public NativeDxfEntity Iterate()
        {
            return m_file.Next(ref m_index, m_bVisibleOnly, null);
        }
    }
}
