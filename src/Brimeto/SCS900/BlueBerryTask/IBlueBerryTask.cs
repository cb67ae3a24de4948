/*
 * Declares what the task manager steps and the hint manager calls on a task; BlueBerryTask
 * implements it.
 */
namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A task the BlueBerry scheduler steps and controls.
    /// </summary>
    public interface IBlueBerryTask
    {
        /// <summary>
        /// The manager keeps passing while any task reports Initial, Start, Paused or Stop.
        /// </summary>
        BlueBerryTaskStatus Status { get; }
        bool IsFinished { get; }
        bool IsCancelled { get; }
        void Start();
        bool FinishNow();
        void Reset();
        void Pause();
        void WaitForPauseToFinish();
        void Resume();
        void Cancel();
        void ExecuteOneStep(BlueBerryTaskFrequency frequency);
        void OnHint(BlueBerryHint hint);
        void OnHints();
    }
}
