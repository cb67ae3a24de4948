/*
 * Holds a fixed x, y, z position in its file's units; callers read it only through the out
 * parameters of GetPosition.
 */
using Brimeto.Notelib;

namespace SCS900DxfUnmanaged
{
    /// <summary>A position in the units of its DXF file.</summary>
    public class NativeDxfLocation
    {
        private readonly double m_x;
        private readonly double m_y;
        private readonly double m_z;

        internal NativeDxfLocation(double x, double y, double z)
        {
            m_x = x;
            m_y = y;
            m_z = z;
        }

        /// <summary>
        /// Copies the three coordinates, so later changes to the NLLocation do not reach this
        /// position.
        /// </summary>
        internal NativeDxfLocation(NLLocation location) : this(location.x, location.y, location.z)
        {
        }

        public void GetPosition(out double x, out double y, out double z)
        {
            x = m_x;
            y = m_y;
            z = m_z;
        }
    }
}
