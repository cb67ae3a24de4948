using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public class BlueBerryHintManager
    {
        public static BlueBerryHintManager GetInstance()
        {
            throw new NotImplementedException(); // GEN
        }
        public void SetHint(int hint, object task, object data)
        {
            throw new NotImplementedException(); // GEN
        }
        public void RegisterTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void UnregisterTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
        public void ProcessHintTask(IBlueBerryTask task)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
