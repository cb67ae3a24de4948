using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public abstract class BlueBerryTask : IBlueBerryTask, IDisposable
    {
        public virtual BlueBerryTaskStatus Status { get { throw new NotImplementedException(); } } // GEN
        public virtual bool IsFinished { get { throw new NotImplementedException(); } } // GEN
        public virtual bool IsCancelled { get { throw new NotImplementedException(); } } // GEN
        public bool IsRunning { get { throw new NotImplementedException(); } } // GEN
        public TaskResourceLocks Locks { get { throw new NotImplementedException(); } } // GEN
        public virtual void Start()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual bool FinishNow()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Reset()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Pause()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void WaitForPauseToFinish()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Resume()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void Cancel()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void StartCancelRequest()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void WaitForCancelToFinish()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void OnHint(BlueBerryHint hint)
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void OnHints()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void OnStarting()
        {
            throw new NotImplementedException(); // GEN
        }
        public virtual void OnStopped()
        {
            throw new NotImplementedException(); // GEN
        }
        public void Dispose()
        {
            throw new NotImplementedException(); // GEN
        }
        protected virtual void Dispose(bool isDisposing)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
