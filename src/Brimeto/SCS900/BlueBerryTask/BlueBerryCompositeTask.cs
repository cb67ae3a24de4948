using System.Collections.Generic;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// An ordered list of tasks: each step steps all of them, and cancelling it cancels all of
    /// them (all requests first, then the waits).
    /// </summary>
    public abstract class BlueBerryCompositeTask : BlueBerryTask
    {
        private readonly List<IBlueBerryTask> m_tasks = new List<IBlueBerryTask>();

        /// <summary>The tasks in order, as a copy, so the list may change while it is walked.</summary>
        public IEnumerable<IBlueBerryTask> GetTasks()
        {
            return m_tasks.ToArray();
        }

        /// <summary>
        /// Adds the task at the front. The map draws its layers in list order, so the layers a
        /// map adds one after another lie each below the ones before it.
        /// </summary>
        public void InsertTask(IBlueBerryTask task)
        {
            m_tasks.Insert(0, task);
        }

        /// <summary>Adds the task before insertBefore, or at the end when that is null or not listed.</summary>
        public void InsertTask(IBlueBerryTask task, IBlueBerryTask insertBefore)
        {
            int index = insertBefore == null ? -1 : m_tasks.IndexOf(insertBefore);
            m_tasks.Insert(index < 0 ? m_tasks.Count : index, task);
        }

        public void RemoveTask(IBlueBerryTask task)
        {
            m_tasks.Remove(task);
        }

        public override void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            base.ExecuteOneStep(frequency);
            foreach (IBlueBerryTask task in GetTasks())
                task.ExecuteOneStep(frequency);
        }

        public override void StartCancelRequest()
        {
            foreach (IBlueBerryTask task in GetTasks())
            {
                IBlueBerryTaskWithCancelRequest request = task as IBlueBerryTaskWithCancelRequest;
                if (request != null)
                    request.StartCancelRequest();
                else
                    task.Cancel();
            }
            base.StartCancelRequest();
        }

        public override void WaitForCancelToFinish()
        {
            foreach (IBlueBerryTask task in GetTasks())
            {
                IBlueBerryTaskWithCancelRequest request = task as IBlueBerryTaskWithCancelRequest;
                if (request != null)
                    request.WaitForCancelToFinish();
            }
            base.WaitForCancelToFinish();
        }
    }
}
