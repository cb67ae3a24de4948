using System;

namespace SCS900DxfUnmanaged
{
    public class NativeDxfLayer
    {
        public bool m_bFrozen { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public string LayerName()
        {
            throw new NotImplementedException(); // GEN
        }
        public int GetEntityCount()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
