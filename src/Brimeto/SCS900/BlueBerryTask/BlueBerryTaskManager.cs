using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// The scheduler the main window pumps from a timer on the UI thread: each pass hands out the
    /// pending hints, runs the start-drawing delegate set since the last pass (once; drawing all
    /// layers stands for drawing the temporary objects), and steps the appended tasks in order.
    /// </summary>
    public class BlueBerryTaskManager
    {
        private static readonly BlueBerryTaskManager s_instance = new BlueBerryTaskManager();

        private readonly List<IBlueBerryTask> m_tasks = new List<IBlueBerryTask>();
        private Action m_startDrawAllTasks;
        private Action m_startDrawTempObjectTask;

        public static BlueBerryTaskManager GetInstance()
        {
            return s_instance;
        }

        /// <summary>Starts all the layers of a map; run by the next pass.</summary>
        public Action StartDrawAllTasksDelegate
        {
            get { return m_startDrawAllTasks; }
            set { m_startDrawAllTasks = value; }
        }

        /// <summary>Starts the drawing of a map's temporary objects; run by the next pass.</summary>
        public Action StartDrawTempObjectTaskDelegate
        {
            get { return m_startDrawTempObjectTask; }
            set { m_startDrawTempObjectTask = value; }
        }

        public void AppendTask(IBlueBerryTask task)
        {
            lock (m_tasks)
            {
                if (!m_tasks.Contains(task))
                    m_tasks.Add(task);
            }
        }

        public void RemoveTask(IBlueBerryTask task)
        {
            lock (m_tasks)
            {
                m_tasks.Remove(task);
            }
        }

        /// <summary>
        /// Runs one pass, then further passes while a task is busy and timeout milliseconds have
        /// not passed (0: one pass).
        /// </summary>
        public void Execute(int timeout)
        {
            int iStart = Environment.TickCount;
            while (ExecutePass() && Environment.TickCount - iStart < timeout)
                Thread.Sleep(1);
        }

        /// <summary>One pass; true when a task is still busy after it.</summary>
        private bool ExecutePass()
        {
            BlueBerryHintManager.GetInstance().ProcessHints();

            // Drawing all the layers starts the temporary objects' layer too; starting it a second
            // time in the same pass would cancel that run and drop the buffer it draws into.
            Action startDrawAll = Interlocked.Exchange(ref m_startDrawAllTasks, null);
            Action startDrawTemp = Interlocked.Exchange(ref m_startDrawTempObjectTask, null);
            if (startDrawAll != null)
                startDrawAll();
            else if (startDrawTemp != null)
                startDrawTemp();

            IBlueBerryTask[] tasks;
            lock (m_tasks)
            {
                tasks = m_tasks.ToArray();
            }
            foreach (IBlueBerryTask task in tasks)
            {
                bool bListed;
                lock (m_tasks)
                {
                    bListed = m_tasks.Contains(task);
                }
                if (bListed)
                    task.ExecuteOneStep(BlueBerryTaskFrequency.High);
            }
            return tasks.Any(IsBusy);
        }

        private static bool IsBusy(IBlueBerryTask task)
        {
            BlueBerryTaskStatus status = task.Status;
            if (status == BlueBerryTaskStatus.Initial || status == BlueBerryTaskStatus.Start
                || status == BlueBerryTaskStatus.Paused || status == BlueBerryTaskStatus.Stop)
                return true;
            BlueBerryCompositeTask composite = task as BlueBerryCompositeTask;
            return composite != null && composite.GetTasks().Any(IsBusy);
        }
    }
}
