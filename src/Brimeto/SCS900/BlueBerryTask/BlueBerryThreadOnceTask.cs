namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A task whose work, ThreadExecute, runs once per Start on a worker thread. The worker takes
    /// pause and cancel requests through ThreadGetCommands and ThreadWaitForResume; the manager's
    /// step ends the run (OnStopped on the manager's thread) once ThreadExecute has returned.
    /// </summary>
    public abstract class BlueBerryThreadOnceTask : BlueBerryTask
    {
        /// <summary>The work of one run, on the worker thread.</summary>
        protected virtual void ThreadExecute()
        {
        }

        /// <summary>A running task is cancelled (its thread stopped) before it starts again.</summary>
        public override void Start()
        {
            if (IsRunning)
                Cancel();
            base.Start();
        }

        private protected override void Launch()
        {
            StartWorker(ThreadExecute);
        }

        /// <summary>
        /// For the worker: bCancel when the run is to stop, else bPause when it is to wait in
        /// ThreadWaitForResume.
        /// </summary>
        protected void ThreadGetCommands(out bool bCancel, out bool bPause)
        {
            GetCommands(out bCancel, out bPause);
        }

        /// <summary>For the worker: waits while the task is paused; bCancel when the run is to stop.</summary>
        protected void ThreadWaitForResume(out bool bCancel)
        {
            WaitForResume(out bCancel);
        }
    }
}
