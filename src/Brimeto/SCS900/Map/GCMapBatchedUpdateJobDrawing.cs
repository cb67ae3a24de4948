/*
 * Brackets a batch of map drawing updates around a GCJobUpdateTask. StartUpdateDrawing sets an
 * immediate-draw hint, creates the task, appends and starts it, then blocks until the task reports
 * that the resource is locked. FinishUpdateDrawing finishes and removes the task, sends a
 * stop-immediate-draw hint with the same start object, and clears both references. Dispose calls
 * FinishUpdateDrawing only while an update is running.
 */
namespace Brimeto.SCS900.Map
{
    using System;
    using Brimeto.SCS900.BlueBerryTask;
    using Brimeto.SCS900.Framework.Map;

    public class GCMapBatchedUpdateJobDrawing : IDisposable, IGCMapBatchedUpdateDrawing
    {
        protected bool _isResourceLocked;
        protected bool _isUpdating;
        protected GCJobUpdateTask _jobUpdateTask;
        protected object _startObject;
        /// <summary>
        /// Shared by all instances. It goes up on each start and down on each finish call,
        /// including a finish call made when no update is running.
        /// </summary>
        protected static int m_iCounter;

        public void Dispose()
        {
            if (this._isUpdating)
            {
                this.FinishUpdateDrawing();
            }
        }

        public void FinishUpdateDrawing()
        {
            m_iCounter--;
            if (this._isUpdating)
            {
                this._isUpdating = false;
                this._jobUpdateTask.FinishNow();
                BlueBerryTaskManager.GetInstance().RemoveTask(this._jobUpdateTask);
                BlueBerryHintManager.GetInstance().SetHint((int)eReDrawHint.eReDrawHint_StopImmediateDraw, this._jobUpdateTask, this._startObject);
                this._startObject = null;
                this._jobUpdateTask = null;
            }
        }

        public GCMapBatchedUpdateJobDrawing()
        {
            this._isUpdating = false;
        }

        public void StartUpdateDrawing(object startObject)
        {
            m_iCounter++;
            this._startObject = startObject;
            BlueBerryHintManager.GetInstance().SetHint((int)eReDrawHint.eReDrawHint_ImmediateDraw, this._jobUpdateTask, this._startObject);
            this._isUpdating = true;
            this._jobUpdateTask = new GCJobUpdateTask(this);
            BlueBerryTaskManager.GetInstance().AppendTask(this._jobUpdateTask);
            this._jobUpdateTask.Start();
            // Pumps the task manager until the task's loop pass sets the flag, so the caller gets
            // control back only once the write lock is held.
            while (!this._isResourceLocked)
            {
                BlueBerryTaskManager.GetInstance().Execute(0);
            }
        }

        public bool IsResourceLocked
        {
            get
            {
                return this._isResourceLocked;
            }
            set
            {
                this._isResourceLocked = value;
            }
        }

        public bool IsUpdating
        {
            get
            {
                return this._isUpdating;
            }
        }
    }
}
