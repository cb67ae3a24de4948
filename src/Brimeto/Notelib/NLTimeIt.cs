using System.Diagnostics;

namespace Brimeto.Notelib
{
    /// <summary>
    /// A named stopwatch: each TimeItNow writes the time since the previous one to the trace.
    /// </summary>
    public class NLTimeIt
    {
        private readonly string m_sName;
        private readonly Stopwatch m_watch = Stopwatch.StartNew();

        private NLTimeIt(string name)
        {
            m_sName = name;
        }

        public static NLTimeIt Create(string name)
        {
            return new NLTimeIt(name);
        }

        public void TimeItNow(string label)
        {
            Trace.WriteLine(string.Format("{0} {1}: {2} ms", m_sName, label, m_watch.ElapsedMilliseconds));
            m_watch.Restart();
        }
    }
}
