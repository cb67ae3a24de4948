using System;
using Brimeto.Notelib;

namespace SCS900DxfUnmanaged
{
    /// <summary>
    /// Goes over the polylines and arcs of a file in file order; with bVisibleOnly only over those
    /// on layers that are not frozen.
    /// </summary>
    public class NativeDxfLineIterator
    {
        private readonly NativeDxfFile m_file;
        private readonly bool m_bVisibleOnly;
        private readonly Predicate<DxfEntityData> m_match;
        private int m_index;

        public NativeDxfLineIterator(NativeDxfFile file, bool bVisibleOnly)
        {
            m_file = file;
            m_bVisibleOnly = bVisibleOnly;
            m_match = e => e.Type == CPDxfRecType.CPDXFREC_POLYLINE || e.Type == CPDxfRecType.CPDXFREC_ARC;
        }

        /// <summary>Only the lines passing within searchRadius of (x, y), all in the file's units.</summary>
        public NativeDxfLineIterator(NativeDxfFile file, double x, double y, double searchRadius, bool bVisibleOnly)
            : this(file, bVisibleOnly)
        {
            Predicate<DxfEntityData> isLine = m_match;
            m_match = e => isLine(e) && e.Extents.IsPointWithinExtents(new NLLocation(x, y), searchRadius)
                && e.DistanceTo(x, y) <= searchRadius;
        }

        /// <summary>The next line, or null at the end.</summary>
        public NativeDxfEntity Iterate()
        {
            return m_file.Next(ref m_index, m_bVisibleOnly, m_match);
        }
    }
}
