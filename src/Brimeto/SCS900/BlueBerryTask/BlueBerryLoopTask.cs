using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerryLoopTask : BlueBerryTask
    {
        public virtual bool ExecuteLoop()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
