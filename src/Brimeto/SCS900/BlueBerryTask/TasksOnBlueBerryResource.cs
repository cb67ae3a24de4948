using System.Collections.Generic;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// The resource locks held by running tasks. A task's run begins its work only once its locks
    /// are granted; until then it stays Initial.
    /// </summary>
    public static class TasksOnBlueBerryResource
    {
        /// <summary>
        /// How a task uses a resource. TypeToWrite excludes every other lock on the resource; the
        /// other types only read it and share it with each other.
        /// </summary>
        public enum ResourceLockType
        {
            /// <summary>Reads the resource (drawing the shapes).</summary>
            read,
            /// <summary>Reads the resource and never changes it (building a spatial index of it).</summary>
            Readonly,
            /// <summary>Changes the resource: no other task reads or writes it meanwhile.</summary>
            TypeToWrite,
            /// <summary>Reads the resource in the background in short uninterruptable passes (the coverage map).</summary>
            BackgroundAllShortUninterruptableTask,
        }

        private static readonly List<TaskResourceLocks> s_held = new List<TaskResourceLocks>();

        /// <summary>Grants the locks unless another holder's locks conflict with them.</summary>
        internal static bool TryAcquire(TaskResourceLocks locks)
        {
            lock (s_held)
            {
                foreach (TaskResourceLocks held in s_held)
                {
                    if (held != locks && held.ConflictsWith(locks))
                        return false;
                }
                if (!s_held.Contains(locks))
                    s_held.Add(locks);
                return true;
            }
        }

        internal static void Release(TaskResourceLocks locks)
        {
            lock (s_held)
            {
                s_held.Remove(locks);
            }
        }
    }
}
