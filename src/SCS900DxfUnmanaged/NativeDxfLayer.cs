namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// A layer of a DXF file, from its LAYER table or named by its entities. Entities on a frozen
    /// layer are not drawn, not counted in the visible extent and not iterated over by the
    /// visible-only iterators.
    /// </summary>
    public class NativeDxfLayer
    {
        private readonly string m_name;
        /// <summary>The layer's colour number (7 when the table gives none).</summary>
        internal int m_iColor = 7;
        internal int m_iEntityCount;

        internal NativeDxfLayer(string name)
        {
            m_name = name;
        }

        /// <summary>Frozen or off in the file, or hidden by the user.</summary>
        public bool m_bFrozen { get; set; }

        public string LayerName()
        {
            return m_name;
        }

        public int GetEntityCount()
        {
            return m_iEntityCount;
        }
    }
}
