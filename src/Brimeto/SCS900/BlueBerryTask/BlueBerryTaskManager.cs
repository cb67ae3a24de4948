using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public class BlueBerryTaskManager
    {
        public static BlueBerryTaskManager GetInstance()
        {
            throw new NotImplementedException(); // GEN
        }
        public void AppendTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void RemoveTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void Execute(int timeout)
        {
            throw new NotImplementedException(); // GEN
        }
        public Action StartDrawAllTasksDelegate { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
        public Action StartDrawTempObjectTaskDelegate { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // GEN
    }
}
