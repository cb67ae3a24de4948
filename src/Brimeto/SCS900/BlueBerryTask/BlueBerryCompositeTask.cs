using System;
using System.Collections.Generic;

namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerryCompositeTask : BlueBerryTask
    {
        public IEnumerable<IBlueBerryTask> GetTasks()
        {
            throw new NotImplementedException(); // GEN
        }
        public void InsertTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void InsertTask(IBlueBerryTask task, IBlueBerryTask insertBefore)
        {
            throw new NotImplementedException(); // GEN
        }
        public void RemoveTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
