namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// The state of a task. BlueBerry_Finish and BLUE_BERRY_TASK_STATUS_FINISHED are one state.
    /// </summary>
    public enum BlueBerryTaskStatus
    {
        /// <summary>At rest: never started, or the last run has ended.</summary>
        Undefined,
        /// <summary>Started; waiting for its resource locks before the work begins.</summary>
        Initial,
        /// <summary>Running.</summary>
        Start,
        /// <summary>Asked to pause (a worker thread waits at its next command check).</summary>
        Paused,
        /// <summary>Cancelled; a worker thread is winding down.</summary>
        Stop,
        /// <summary>Done (reported by tasks that have nothing to do).</summary>
        BlueBerry_Finish,
        BLUE_BERRY_TASK_STATUS_FINISHED = BlueBerry_Finish
    }
}
