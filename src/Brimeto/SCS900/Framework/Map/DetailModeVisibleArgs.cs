using System;

namespace Brimeto.SCS900.Framework.Map
{
    public class DetailModeVisibleArgs : EventArgs
    {
        public bool Enable { get { throw new NotImplementedException(); } } // GEN
    }
}
