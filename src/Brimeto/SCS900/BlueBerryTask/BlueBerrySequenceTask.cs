namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// Runs the tasks of a chain of steps one after another: at each step of a running sequence the
    /// task of _nextStep is started (once) and stepped; when it has finished or was cancelled,
    /// _nextStep moves on, and the run finishes after the last step. The derived class points
    /// _nextStep at the first step (in OnStarting).
    /// </summary>
    public abstract class BlueBerrySequenceTask : BlueBerryTask
    {
        protected BlueBerrySequenceTaskStep _nextStep;

        /// <summary>The task of _nextStep once this run has started it.</summary>
        private IBlueBerryTask m_stepTask;

        public override void Start()
        {
            m_stepTask = null;
            base.Start();
        }

        public override void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            base.ExecuteOneStep(frequency);
            int iRun;
            if (!IsStepping(out iRun))
                return;
            if (_nextStep != null)
            {
                IBlueBerryTask task = _nextStep.Task;
                if (m_stepTask != task)
                {
                    m_stepTask = task;
                    task.Start();
                }
                task.ExecuteOneStep(frequency);
                if (!task.IsFinished && !task.IsCancelled)
                    return;
                m_stepTask = null;
                _nextStep = _nextStep.Next;
                if (_nextStep != null)
                    return;
            }
            EndRun(false, iRun);
        }

        public override void Pause()
        {
            base.Pause();
            if (m_stepTask != null)
                m_stepTask.Pause();
        }

        public override void WaitForPauseToFinish()
        {
            if (m_stepTask != null)
                m_stepTask.WaitForPauseToFinish();
            base.WaitForPauseToFinish();
        }

        public override void Resume()
        {
            if (m_stepTask != null)
                m_stepTask.Resume();
            base.Resume();
        }

        public override void StartCancelRequest()
        {
            IBlueBerryTask task = m_stepTask;
            m_stepTask = null;
            if (task != null)
                task.Cancel();
            base.StartCancelRequest();
        }
    }
}
