using System.Threading;

namespace Brimeto.Notelib
{
    /// <summary>
    /// An event that stays signalled until it is reset.
    /// </summary>
    public class NLManualResetEvent
    {
        private readonly ManualResetEvent m_event;

        public NLManualResetEvent(bool initialState)
        {
            m_event = new ManualResetEvent(initialState);
        }

        public void Reset()
        {
            m_event.Reset();
        }
    }
}
