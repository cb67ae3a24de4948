namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// One link of the chain a BlueBerrySequenceTask runs: a task and the step after it.
    /// </summary>
    public class BlueBerrySequenceTaskStep
    {
        public BlueBerrySequenceTaskStep(IBlueBerryTask task)
        {
            Task = task;
        }

        internal IBlueBerryTask Task { get; private set; }

        internal BlueBerrySequenceTaskStep Next { get; private set; }

        public void SetNextTask(BlueBerrySequenceTaskStep next)
        {
            Next = next;
        }
    }
}
