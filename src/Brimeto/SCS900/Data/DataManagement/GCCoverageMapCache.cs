using System.Collections.Generic;
using Brimeto.Notelib;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The values of the cells of the coverage map, by cell index (column * height + row). A cell
    /// without a value holds the missing value.
    /// </summary>
    public class GCCoverageMapCache
    {
        private static readonly GCCoverageMapCache s_cache = new GCCoverageMapCache();

        private readonly Dictionary<int, double> m_values = new Dictionary<int, double>();

        public static GCCoverageMapCache Cache
        {
            get { return s_cache; }
        }

        public double this[int index]
        {
            get
            {
                lock (m_values)
                {
                    double value;
                    return m_values.TryGetValue(index, out value) ? value : NLConstants.MissingValue;
                }
            }
            set
            {
                lock (m_values)
                {
                    m_values[index] = value;
                }
            }
        }

        public void Clear()
        {
            lock (m_values)
            {
                m_values.Clear();
            }
        }

        public bool IsEmpty()
        {
            lock (m_values)
            {
                return m_values.Count == 0;
            }
        }
    }
}
