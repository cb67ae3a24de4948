namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// The state of a task. BlueBerry_Finish and BLUE_BERRY_TASK_STATUS_FINISHED are one state.
    /// </summary>
    public enum BlueBerryTaskStatus
    {
        Undefined,
        Initial,
        Start,
        Paused,
        Stop,
        BlueBerry_Finish,
        BLUE_BERRY_TASK_STATUS_FINISHED = BlueBerry_Finish
    }
}
