using System.Collections.Generic;
using System.Linq;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Passes hints (the data is about to change: 1, it has changed: 2, see eReDrawHint and
    /// TDataHint) to the registered tasks. SetHint keeps a hint for every registered task but its
    /// sender; the task manager's next pass hands them over (OnHints, then OnHint for each).
    /// </summary>
    public class BlueBerryHintManager
    {
        private static readonly BlueBerryHintManager s_instance = new BlueBerryHintManager();

        /// <summary>The registered tasks and the hints they have not handled yet.</summary>
        private readonly Dictionary<IBlueBerryTask, List<BlueBerryHint>> m_pending = new Dictionary<IBlueBerryTask, List<BlueBerryHint>>();

        public static BlueBerryHintManager GetInstance()
        {
            return s_instance;
        }

        /// <param name="hint">The hint.</param>
        /// <param name="task">The sender, which does not receive the hint (may be null).</param>
        /// <param name="data">What the hint is about; no receiver reads it.</param>
        public void SetHint(int hint, object task, object data)
        {
            lock (m_pending)
            {
                foreach (KeyValuePair<IBlueBerryTask, List<BlueBerryHint>> pair in m_pending)
                {
                    if (pair.Key != task)
                        pair.Value.Add(new BlueBerryHint(hint));
                }
            }
        }

        public void RegisterTask(IBlueBerryTask task)
        {
            lock (m_pending)
            {
                if (!m_pending.ContainsKey(task))
                    m_pending.Add(task, new List<BlueBerryHint>());
            }
        }

        public void UnregisterTask(IBlueBerryTask task)
        {
            lock (m_pending)
            {
                m_pending.Remove(task);
            }
        }

        /// <summary>Hands the task's pending hints to its OnHint, in the order they were set.</summary>
        public void ProcessHintTask(IBlueBerryTask task)
        {
            List<BlueBerryHint> hints;
            lock (m_pending)
            {
                if (!m_pending.TryGetValue(task, out hints) || hints.Count == 0)
                    return;
                m_pending[task] = new List<BlueBerryHint>();
            }
            foreach (BlueBerryHint hint in hints)
                task.OnHint(hint);
        }

        /// <summary>Lets every registered task with pending hints handle them (OnHints).</summary>
        internal void ProcessHints()
        {
            IBlueBerryTask[] tasks;
            lock (m_pending)
            {
                tasks = m_pending.Where(pair => pair.Value.Count > 0).Select(pair => pair.Key).ToArray();
            }
            foreach (IBlueBerryTask task in tasks)
                task.OnHints();
        }
    }
}
