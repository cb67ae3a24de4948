using System.Collections.Generic;

namespace Brimeto.SCS900.BlueBerryTask
{
    /// <summary>
    /// The locks a task requests on resources for a run (BlueBerryTask.Locks). They are cleared at
    /// each Start, requested again in OnStarting, and held from the moment the run begins its work
    /// until the run ends.
    /// </summary>
    public class TaskResourceLocks
    {
        private readonly Dictionary<int, TasksOnBlueBerryResource.ResourceLockType> m_requests = new Dictionary<int, TasksOnBlueBerryResource.ResourceLockType>();

        /// <summary>Records the lock the task takes on the resource for the whole run.</summary>
        public void SetPermanentLockRequest(int resourceLockId, TasksOnBlueBerryResource.ResourceLockType lockType)
        {
            lock (m_requests)
            {
                m_requests[resourceLockId] = lockType;
            }
        }

        internal void Clear()
        {
            lock (m_requests)
            {
                m_requests.Clear();
            }
        }

        /// <summary>True when the two hold locks on one resource and one of them writes it.</summary>
        internal bool ConflictsWith(TaskResourceLocks other)
        {
            lock (m_requests)
            {
                foreach (KeyValuePair<int, TasksOnBlueBerryResource.ResourceLockType> request in m_requests)
                {
                    TasksOnBlueBerryResource.ResourceLockType otherType;
                    bool bOtherLocks;
                    lock (other.m_requests)
                    {
                        bOtherLocks = other.m_requests.TryGetValue(request.Key, out otherType);
                    }
                    if (bOtherLocks && (request.Value == TasksOnBlueBerryResource.ResourceLockType.TypeToWrite
                                        || otherType == TasksOnBlueBerryResource.ResourceLockType.TypeToWrite))
                        return true;
                }
            }
            return false;
        }
    }
}
