namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// A task whose cancel can be asked for and waited for apart, so several tasks stop together.
    /// </summary>
    public interface IBlueBerryTaskWithCancelRequest
    {
        void StartCancelRequest();
        void WaitForCancelToFinish();
    }
}
