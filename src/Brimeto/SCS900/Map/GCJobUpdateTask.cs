/*
 * Runs as a loop task in the task manager on behalf of one GCMapBatchedUpdateJobDrawing. On start
 * it asks for a permanent write lock on the shape object database resource. Each loop pass made
 * while the drawing is updating sets the drawing's IsResourceLocked flag, and stopping clears that
 * flag.
 */
namespace Brimeto.SCS900.Map
{
    using Brimeto.SCS900.BlueBerryTask;
    using Brimeto.SCS900.Framework.Map;

    public class GCJobUpdateTask : BlueBerryLoopTask
    {
        protected GCMapBatchedUpdateJobDrawing _updateJobDrawing;

        public GCJobUpdateTask(GCMapBatchedUpdateJobDrawing updateJobDrawing)
        {
            this._updateJobDrawing = updateJobDrawing;
        }

        /// <summary>
        /// The result follows the drawing's state: false while it is updating, after flagging the
        /// lock as held, and true once it has stopped.
        /// </summary>
        public override bool ExecuteLoop()
        {
            if (!this._updateJobDrawing.IsUpdating)
            {
                return true;
            }
            this._updateJobDrawing.IsResourceLocked = true;
            return false;
        }

        public override void OnStarting()
        {
            base.Locks.SetPermanentLockRequest(MainMapClass.theShapeObjectDB.GetResourceLockId(), TasksOnBlueBerryResource.ResourceLockType.TypeToWrite);
        }

        public override void OnStopped()
        {
            base.OnStopped();
            this._updateJobDrawing.IsResourceLocked = false;
        }
    }
}
