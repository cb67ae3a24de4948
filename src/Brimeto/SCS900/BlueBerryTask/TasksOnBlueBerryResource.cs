namespace Brimeto.SCS900.BlueBerryTask
{
    public static class TasksOnBlueBerryResource
    {
        public enum ResourceLockType
        {
            read,
            Readonly,
            TypeToWrite,
            BackgroundAllShortUninterruptableTask,
        }
    }
}
