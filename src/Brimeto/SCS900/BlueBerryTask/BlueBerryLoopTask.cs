namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A task whose work runs on the manager's thread: ExecuteLoop runs at each step of a running
    /// (not paused) task until it returns true, which ends the run as finished.
    /// </summary>
    public abstract class BlueBerryLoopTask : BlueBerryTask
    {
        /// <summary>One piece of the work; true when the work is done.</summary>
        public virtual bool ExecuteLoop()
        {
            return true;
        }

        public override void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            base.ExecuteOneStep(frequency);
            int iRun;
            if (IsStepping(out iRun) && ExecuteLoop())
                EndRun(false, iRun);
        }
    }
}
