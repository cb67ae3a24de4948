using System;

namespace Brimeto.SCS900.Framework.Map
{
    /// <summary>
    /// Tells the maps that the detail mode view was shown or hidden.
    /// </summary>
    public class DetailModeVisibleArgs : EventArgs
    {
        private readonly bool m_bEnable;

        public DetailModeVisibleArgs(bool enable)
        {
            m_bEnable = enable;
        }

        public bool Enable
        {
            get { return m_bEnable; }
        }
    }
}
