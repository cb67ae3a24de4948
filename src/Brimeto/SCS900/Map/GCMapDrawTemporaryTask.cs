/*
 * Wraps a MapDatabaseDrawTask so that the objects held in a temporary map database are drawn into
 * a bitmap buffer and scheduled as a BlueBerry task. The expected order is as follows. SetDataBase
 * binds the database and registers this task with it. SetWindowControl records the client size.
 * StartDraw sizes and prepares the buffer, then starts the database task and the command task.
 * When the database task raises its stop handler, the buffer finishes drawing.
 * OutputToDeviceContext then copies the buffer onto the background bitmap. Every task-control
 * member forwards to the database task. Whenever IsDisabled reports true, they instead report the
 * task as finished and leave it alone.
 */
#region using

using System;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;

using Brimeto.Notelib;

using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Data;

using SCS900MapUnmanaged;

using Brimeto.SCS900.UI;

#endregion

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// 临时任务（不保证任务执行时的要素是存在于数据库中的）
    /// </summary>
    public class GCMapDrawTemporaryTask : IDisposable, IMapDrawTask, IBlueBerryTask, IBlueBerryTaskWithCancelRequest
    {
        #region private

        /// <summary>
        /// 是否被禁用
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsDisabled()
        {
            // Subclasses override this. While it returns true, the drawing and task-control
            // members below skip the database task.
            return false;
        }

        #endregion

        #region override
        /// <summary>
        /// This property is write-only and stores the value straight into the wrapped database
        /// task.
        /// </summary>
        public bool Uninterruptible
        {
            set
            {
                _databaseDrawTask.m_bUninterruptible = value;
            }
        }

        #endregion

        #region restore in constructor
        /// <summary>
        /// 任务在数据库上执行
        /// </summary>
        protected MapDatabaseDrawTask _databaseDrawTask = new MapDatabaseDrawTask();

        #endregion

        #region restore in SetDataBase
        protected IMapTemporaryDB _temporaryDB;
        #endregion

        #region restore in SetWindowControl
        /// <summary>
        /// Map main window
        /// </summary>
        protected IGCUIControl _control;

        /// <summary>
        /// Map windows客户区大小
        /// </summary>
        protected Rectangle _deviceRect = new Rectangle();

        #endregion

        #region restore in StartDraw
        /// <summary>
        /// 工程坐标与Device坐标转换
        /// </summary>
        protected IGCMapTransformer _transformer;
        #endregion
    
        /// <summary>
        /// 位图缓冲区
        /// </summary>
        protected GCMapDrawingBuffer _mapBuffer = new GCMapDrawingBuffer();

        public GCMapDrawTemporaryTask()
        {
            // The buffer is finished in response to the database task's stop handler, not at the
            // end of StartDraw. The drawn image therefore becomes final only when the database
            // task stops.
            _databaseDrawTask.StopHandler += new Action(
                                                    delegate
                                                    {
                                                        _mapBuffer.FinishDrawing();
                                                    });
        }

        #region Dispose
        ~GCMapDrawTemporaryTask()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path releases the database task and the buffer, and the
        /// finalizer path releases nothing. Each field is set to null after it is disposed, so a
        /// second Dispose skips it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_databaseDrawTask != null)
                {
                    _databaseDrawTask.Dispose();
                    _databaseDrawTask = null;
                }

                if (_mapBuffer != null)
                {
                    _mapBuffer.Dispose();
                    _mapBuffer = null;
                }
            }
        }
        #endregion

        #region is short uninterruptable task
        /// <summary>
        /// 表示短的不可中断任务
        /// </summary>
        public bool IsShortUninterruptableTask()
        {
            // Always returns true, whatever the state of the task.
            return true;
        }
        #endregion

        #region IMapDrawTask

        /// <summary>
        /// 设置数据库，将自身绑定到数据库对象
        /// </summary>
        /// <param name="temporaryDB"></param>
        public void SetDataBase(IMapTemporaryDB temporaryDB)
        {
            _temporaryDB = temporaryDB;

            // The database keeps a back-reference to this task. GCPlanMap clears it with
            // SetDrawTask(null) when it drops the task.
            _temporaryDB.SetDrawTask(this);
        }

        /// <summary>
        /// 重置位图Buffer
        /// </summary>
        public void ResetBuffer()
        {
            _mapBuffer.ResetBuffer();
        }

        /// <summary>
        /// 设置工程坐标转换工具
        /// </summary>
        /// <param name="commandTask"></param>
        /// <param name="transformer"></param>
        public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
        {
            _transformer = transformer;

            // The buffer size comes from _deviceRect, which SetWindowControl fills in. If
            // StartDraw runs first, the buffer is set up for a 0 x 0 area.
            _mapBuffer.SetTransformer(_transformer, _deviceRect.Width, _deviceRect.Height);

            //Setup buffer to draw those shapes which in DB . 重建MAPBUFF
            _mapBuffer.SetupDrawing();

            // A disabled task still gets a freshly set-up buffer but draws nothing into it, and
            // the command task is not started either.
            if (!IsDisabled())
            {
                _databaseDrawTask.Start(_mapBuffer, _temporaryDB);

                commandTask.Start();
            }
        }

        /// <summary>
        /// 将任务图像教育到设备内存中 SCS900MapUnmanaged.NativeBackgroundBitmap 是一个内存中图片 用于 double buff
        /// </summary>
        /// <param name="backgroundBitmap"></param>
        public void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap)
        {
            // Nothing is output when no database is bound or the database holds no temporary
            // objects, even if the buffer still holds an earlier image.
            if (_temporaryDB != null && _temporaryDB.GetTempObjects().Count() > 0)
            {
                if (_mapBuffer.IsBufferValid())
                {
                    _mapBuffer.OutputToDeviceContext(backgroundBitmap);
                }
            }
        }

        /// <summary>
        /// 重置窗口坐标
        /// </summary>
        /// <param name="mapControl"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="iBufferX"></param>
        /// <param name="iBufferY"></param>
        public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
        {
            // A size change cancels any running draw before the new size is stored. For example, a
            // resize from 800 x 600 to 1024 x 600 cancels, while a new control at the same size
            // does not. _deviceRect starts at 0 x 0, so the first call with a non-zero size also
            // cancels.
            if (width != _deviceRect.Width ||
                height != _deviceRect.Height)
            {
                //大小改变停止任务
                Cancel();
            }

            _control = mapControl;

            _deviceRect.Width = width;
            _deviceRect.Height = height;
        }
        #endregion

        #region Implement IBlueBerryTask
        public BlueBerryTaskStatus Status
        {
            get
            {
                // A disabled task reports Finish, so the scheduler treats it as done without
                // stepping it.
                if (IsDisabled())
                    return BlueBerryTaskStatus.BlueBerry_Finish;

                return _databaseDrawTask.Status;
            }
        }
        public bool IsFinished
        {
            get
            {
                if (IsDisabled())
                    return true;

                return _databaseDrawTask.IsFinished;
            }
        }
        public bool IsCancelled
        {
            get
            {
                // A disabled task is reported as finished but never as cancelled.
                if (IsDisabled())
                    return false;

                return _databaseDrawTask.IsCancelled;
            }
        }

        /// <summary>
        /// Drawing actually begins in StartDraw, which starts the database task directly.
        /// </summary>
        public void Start()
        {
            //Do nothing
        }

        public bool FinishNow()
        {
            if (IsDisabled())
                return true;

            // _databaseDrawTask is null after Dispose, and in that case the task counts as
            // finished.
            if (_databaseDrawTask != null)
                return _databaseDrawTask.FinishNow();

            return true;
        }
        public void Reset()
        {
            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
                _databaseDrawTask.Reset();
        }
        public void Pause()
        {
            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
                _databaseDrawTask.Pause();
        }
        public void WaitForPauseToFinish()
        {
            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
                _databaseDrawTask.WaitForPauseToFinish();
        }
        public void Resume()
        {
            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
                _databaseDrawTask.Resume();
        }

        /// <summary>
        /// Cancelling happens in two phases, a request and then a blocking wait. SetWindowControl
        /// relies on this so that the draw has stopped before the size changes.
        /// </summary>
        public void Cancel()
        {
            StartCancelRequest();
            WaitForCancelToFinish();
        }

        /// <summary>
        /// Records whether a cancel request actually reached the database task, so that
        /// WaitForCancelToFinish waits only in that case.
        /// </summary>
        private bool m_bCancelRequested = false;
        public void StartCancelRequest()
        {
            // The flag is cleared first. A disabled or disposed task therefore leaves it false,
            // and the following wait returns at once.
            m_bCancelRequested = false;

            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
            {
                _databaseDrawTask.StartCancelRequest();

                m_bCancelRequested = true;
            }
        }
        public void WaitForCancelToFinish()
        {
            if (m_bCancelRequested)
            {
                // After the wait completes the flag is cleared, so a second wait without a new
                // request returns immediately.
                _databaseDrawTask.WaitForCancelToFinish();

                m_bCancelRequested = false;
            }
        }

        /// <summary>
        /// Each scheduler step is passed to the database task, which does the incremental drawing.
        /// </summary>
        public void ExecuteOneStep(BlueBerryTaskFrequency frequency)
        {
            if (IsDisabled())
                return;

            if (_databaseDrawTask != null)
                _databaseDrawTask.ExecuteOneStep(frequency);
        }
        #endregion

        #region Implement IBlueBerryTaskWithCancelRequest

        /// <summary>
        /// Hints are accepted and ignored.
        /// </summary>
        public void OnHint(BlueBerryHint hint)
        {

        }

        public void OnHints()
        {

        }
        #endregion

    }
}
