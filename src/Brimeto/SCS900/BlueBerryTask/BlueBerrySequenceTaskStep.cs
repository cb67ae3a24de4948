using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public class BlueBerrySequenceTaskStep
    {
        public BlueBerrySequenceTaskStep(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetNextTask(BlueBerrySequenceTaskStep next)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
