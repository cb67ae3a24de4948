using System;
using System.Threading;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A task of the cooperative scheduler (BlueBerryTaskManager). Life cycle: a task at rest is
    /// Undefined; Start makes it Initial (OnStarting has run, its resource locks are not granted
    /// yet), then Start (running) once the locks are granted; Pause/Resume move it to Paused and
    /// back; Cancel makes it Stop until a worker thread has wound down. A run ends when the work is
    /// done (IsFinished) or cancelled (IsCancelled): the task is at rest (Undefined) again, so it
    /// can be started again, and OnStopped runs on the thread that ended the run.
    /// </summary>
    public abstract class BlueBerryTask : IBlueBerryTask, IDisposable
    {
        private readonly object m_sync = new object();
        private readonly TaskResourceLocks m_locks = new TaskResourceLocks();
        private volatile BlueBerryTaskStatus m_status = BlueBerryTaskStatus.Undefined;
        private volatile bool m_bFinished;
        private volatile bool m_bCancelled;
        /// <summary>The locks were granted and the work of this run began.</summary>
        private bool m_bLaunched;
        private bool m_bPauseRequest;
        private bool m_bCancelRequest;
        private Thread m_worker;
        private bool m_bWorkerAlive;
        /// <summary>The worker waits in WaitForResume, so the pause has taken effect.</summary>
        private bool m_bWorkerParked;
        /// <summary>Counts the runs, so a loop that ends after a restart does not end the new run.</summary>
        private int m_iRun;

        public virtual BlueBerryTaskStatus Status { get { return m_status; } }

        /// <summary>The last run ended because its work was done.</summary>
        public virtual bool IsFinished { get { return m_bFinished; } }

        /// <summary>The last run was cancelled, or the task was cancelled at rest without a finished run.</summary>
        public virtual bool IsCancelled { get { return m_bCancelled; } }

        /// <summary>True from Start until the run has ended.</summary>
        public bool IsRunning { get { return m_status != BlueBerryTaskStatus.Undefined; } }

        public TaskResourceLocks Locks { get { return m_locks; } }

        #region Life cycle
        /// <summary>
        /// Starts a run; a running task starts over without ending its run. OnStarting runs here
        /// and may request resource locks; the work begins as soon as they are granted.
        /// </summary>
        public virtual void Start()
        {
            lock (m_sync)
            {
                m_iRun++;
                m_bFinished = false;
                m_bCancelled = false;
                m_bPauseRequest = false;
                m_bCancelRequest = false;
                m_status = m_bLaunched ? BlueBerryTaskStatus.Start : BlueBerryTaskStatus.Initial;
            }
            m_locks.Clear();
            OnStarting();
            TryLaunch();
        }

        /// <summary>
        /// Ends the run as finished: a worker thread is let go on (not paused) and waited for.
        /// Returns whether the task is finished.
        /// </summary>
        public virtual bool FinishNow()
        {
            bool bCancel;
            lock (m_sync)
            {
                if (m_status == BlueBerryTaskStatus.Undefined)
                    return m_bFinished;
                ReleasePause();
                WaitForWorkerLocked();
                bCancel = m_bCancelRequest;
            }
            EndRun(bCancel, -1);
            return m_bFinished;
        }

        /// <summary>Cancels a run and forgets how the last one ended.</summary>
        public virtual void Reset()
        {
            Cancel();
            m_bFinished = false;
            m_bCancelled = false;
        }

        /// <summary>Asks the task to pause; a worker thread pauses at its next ThreadGetCommands.</summary>
        public virtual void Pause()
        {
            lock (m_sync)
            {
                if (m_status == BlueBerryTaskStatus.Initial || m_status == BlueBerryTaskStatus.Start)
                {
                    m_bPauseRequest = true;
                    m_status = BlueBerryTaskStatus.Paused;
                }
            }
        }

        /// <summary>Returns once a paused worker thread waits for Resume, or has ended.</summary>
        public virtual void WaitForPauseToFinish()
        {
            lock (m_sync)
            {
                while (m_bPauseRequest && !m_bCancelRequest && m_bWorkerAlive && !m_bWorkerParked && !IsWorkerThread)
                    Monitor.Wait(m_sync);
            }
        }

        public virtual void Resume()
        {
            lock (m_sync)
            {
                ReleasePause();
            }
        }

        /// <summary>Cancels the run and returns when a worker thread has stopped.</summary>
        public virtual void Cancel()
        {
            StartCancelRequest();
            WaitForCancelToFinish();
        }

        /// <summary>
        /// Asks the run to stop. Without a worker thread it ends here; with one it ends in
        /// WaitForCancelToFinish (or at the next step once the worker has stopped).
        /// </summary>
        public virtual void StartCancelRequest()
        {
            lock (m_sync)
            {
                if (!m_bFinished)
                    m_bCancelled = true;
                if (m_status == BlueBerryTaskStatus.Undefined)
                    return;
                m_bCancelRequest = true;
                m_status = BlueBerryTaskStatus.Stop;
                Monitor.PulseAll(m_sync);
                if (m_bWorkerAlive)
                    return;
            }
            EndRun(true, -1);
        }

        public virtual void WaitForCancelToFinish()
        {
            lock (m_sync)
            {
                if (m_status != BlueBerryTaskStatus.Stop)
                    return;
                WaitForWorkerLocked();
            }
            EndRun(true, -1);
        }

        /// <summary>
        /// One step on the manager's thread: begins the work once the locks are granted and ends
        /// the run when the worker thread has stopped.
        /// </summary>
        public virtual void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            TryLaunch();
            bool bEnded, bCancel;
            lock (m_sync)
            {
                bEnded = m_bLaunched && m_worker != null && !m_bWorkerAlive;
                bCancel = m_bCancelRequest;
            }
            if (bEnded)
                EndRun(bCancel, -1);
        }
        #endregion

        #region Hints and hooks
        public virtual void OnHint(BlueBerryHint hint)
        {
        }

        /// <summary>Handles the hints the hint manager holds for this task.</summary>
        public virtual void OnHints()
        {
            BlueBerryHintManager.GetInstance().ProcessHintTask(this);
        }

        /// <summary>Runs at each Start, before the work begins.</summary>
        public virtual void OnStarting()
        {
        }

        /// <summary>Runs when a run has ended; IsFinished or IsCancelled tells how.</summary>
        public virtual void OnStopped()
        {
        }
        #endregion

        /// <summary>Cancels the task, then releases its resources.</summary>
        public void Dispose()
        {
            Cancel();
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        #region For the derived task kinds
        /// <summary>Begins the work of a run; called with the task locked once the locks are granted.</summary>
        private protected virtual void Launch()
        {
        }

        /// <summary>Runs body on a worker thread (from Launch).</summary>
        private protected void StartWorker(ThreadStart body)
        {
            m_bWorkerAlive = true;
            m_bWorkerParked = false;
            m_worker = new Thread(() =>
            {
                try
                {
                    body();
                }
                finally
                {
                    lock (m_sync)
                    {
                        m_bWorkerAlive = false;
                        m_bWorkerParked = false;
                        Monitor.PulseAll(m_sync);
                    }
                }
            });
            m_worker.IsBackground = true;
            m_worker.Name = GetType().Name;
            m_worker.Start();
        }

        /// <summary>The number of the current run while the task is running (not paused).</summary>
        private protected bool IsStepping(out int iRun)
        {
            lock (m_sync)
            {
                iRun = m_iRun;
                return m_status == BlueBerryTaskStatus.Start;
            }
        }

        /// <summary>Ends run iRun (any run for -1) unless it has already ended.</summary>
        private protected void EndRun(bool bCancelled, int iRun)
        {
            lock (m_sync)
            {
                if (m_status == BlueBerryTaskStatus.Undefined || (iRun >= 0 && iRun != m_iRun))
                    return;
                m_bFinished = !bCancelled;
                m_bCancelled = bCancelled;
                m_bLaunched = false;
                m_bPauseRequest = false;
                m_bCancelRequest = false;
                m_status = BlueBerryTaskStatus.Undefined;
                Monitor.PulseAll(m_sync);
            }
            TasksOnBlueBerryResource.Release(m_locks);
            OnStopped();
        }

        private protected void GetCommands(out bool bCancel, out bool bPause)
        {
            lock (m_sync)
            {
                bCancel = m_bCancelRequest;
                bPause = !bCancel && m_bPauseRequest;
            }
        }

        private protected void WaitForResume(out bool bCancel)
        {
            lock (m_sync)
            {
                while (m_bPauseRequest && !m_bCancelRequest)
                {
                    m_bWorkerParked = true;
                    Monitor.PulseAll(m_sync);
                    Monitor.Wait(m_sync);
                }
                m_bWorkerParked = false;
                bCancel = m_bCancelRequest;
            }
        }
        #endregion

        private bool IsWorkerThread
        {
            get { return m_worker == Thread.CurrentThread; }
        }

        private void TryLaunch()
        {
            lock (m_sync)
            {
                if (m_status != BlueBerryTaskStatus.Initial || !TasksOnBlueBerryResource.TryAcquire(m_locks))
                    return;
                m_bLaunched = true;
                m_status = BlueBerryTaskStatus.Start;
                Launch();
            }
        }

        private void ReleasePause()
        {
            m_bPauseRequest = false;
            if (m_status == BlueBerryTaskStatus.Paused)
                m_status = m_bLaunched ? BlueBerryTaskStatus.Start : BlueBerryTaskStatus.Initial;
            Monitor.PulseAll(m_sync);
        }

        /// <summary>Waits (with the task locked) until the worker thread has stopped.</summary>
        private void WaitForWorkerLocked()
        {
            while (m_bWorkerAlive && !IsWorkerThread)
                Monitor.Wait(m_sync);
        }
    }
}
