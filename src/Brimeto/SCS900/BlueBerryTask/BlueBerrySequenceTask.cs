namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerrySequenceTask : BlueBerryTask
    {
        protected BlueBerrySequenceTaskStep _nextStep;
    }
}
