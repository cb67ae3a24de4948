namespace Brimeto.SCS900.BlueBerryTask
{
    public interface IBlueBerryTaskWithCancelRequest
    {
        void StartCancelRequest();
        void WaitForCancelToFinish();
    }
}
