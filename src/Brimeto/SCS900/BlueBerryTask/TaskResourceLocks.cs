using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public class TaskResourceLocks
    {
        public void SetPermanentLockRequest(int resourceLockId, TasksOnBlueBerryResource.ResourceLockType lockType)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
