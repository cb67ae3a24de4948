using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerryThreadOnceTask : BlueBerryTask
    {
        protected virtual void ThreadExecute()
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ThreadGetCommands(out bool bCancel, out bool bResume)
        {
            throw new NotImplementedException(); // GEN
        }
        protected void ThreadWaitForResume(out bool bCancel)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
