/*
 * Drives progressive map redrawing. On each loop pass it checks the draw tasks held by the
 * composite task. While any are still running, it pauses them at intervals, has each one paint its
 * partial output into the shared native bitmap, resumes them and asks the window to repaint the
 * accumulated dirty rectangle. Redraws are throttled by a tick-based interval that is shorter for
 * the first refresh. Once no started task is pending, it does a final composite, clears the dirty
 * rectangle and ends the loop. The Start variants choose whether early partial repaints are held
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SCS900MapUnmanaged;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.BlueBerryTask;
using System.Drawing;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// ExecuteLoop returns true only when no started task is still running; otherwise it returns
    /// false to be called again.
    /// </summary>
    public class GCMapDrawCommandTask : BlueBerryLoopTask
    {
        public GCMapDrawCompositeTask _mainCompositeTask;   //handle the drawing of different graphic layers
        
        public IGCUIControl _control;                       //physical window
        public NativeBackgroundBitmap _bitmapBuffer;        //physical buffer bitmap from c++/core unmanaged
        public IGCMapTransformer _transformer;              //transform from world coordinate to window coordinate

        public int _refreshInterval;                        //interval between last refresh and next refresh
        public bool _bFirstRefresh;                         //for first refresh, we should use a much smaller refresh interval
        protected int m_iLastTick;                          //timestamp of last refresh
        protected System.Drawing.Rectangle _updateRect;     //the delta rect needed since last refresh
      
        protected GCMapGraphicDrawer _graphicDrawer;        //helper class to do the rasterization

        protected bool _UpdateScreenAfterAllDone;           //update flag: if for whatever reason we don't want to do any divided updates.
        protected int _LastUpdateStartTime;                 //just record started time

        private int _lastRedrawTick;                        //timestamp of last drawing into the buffer

        public GCMapDrawCommandTask()
        {
            // Default gap between partial refreshes is 250 ms, and OnStopped restores it after
            // each run.
            ResetRefreshInterval();
            _graphicDrawer = new GCMapGraphicDrawer();
        }

        public void SetContinuousUpdate()
        {
          _UpdateScreenAfterAllDone = false;
        }

        public GCMapGraphicDrawer GraphicDrawer
        {
            get
            {
                return _graphicDrawer;
            }
        }

        public void ResetRefreshInterval()
        {
            _refreshInterval = 250;
        }

        public override void OnStarting()
        {
            base.OnStarting();
            _bFirstRefresh = true;
            // Zero means no refresh has happened yet, so ExecuteLoop may draw on its first
            // eligible pass without waiting out the interval.
            m_iLastTick = 0;
        }

        public override void OnStopped()
        {
          base.OnStopped();
          m_iLastTick = 0;

          // Repaints whatever dirty area is still pending so the window shows the last buffer
          // contents; the cast requires the control to be a WinForms Control.
          if (_updateRect.Height != 0 && _updateRect.Width != 0)
            if (_control != null)
              if (!((System.Windows.Forms.Control)_control).IsDisposed)
                _control.Invalidate(_updateRect);
          ResetRefreshInterval();

        }

        public void AddUpdateRectangle(System.Drawing.Rectangle rect)
        {
            // An empty current rectangle is replaced rather than merged, so the default (0,0,0,0)
            // doesn't stretch the union toward the origin.
            if (_updateRect.Width == 0 || _updateRect.Height == 0)
            {
                _updateRect = rect;
                return;
            }

            // Union of both rectangles, e.g. existing (10,10,20,20) plus (25,5,10,10) gives X=10,
            // Y=5, Width=max(20,25)=25, Height=max(25,10)=25.
            Rectangle updateRect = new Rectangle();
            updateRect.X = Math.Min(_updateRect.X, rect.X);
            updateRect.Y = Math.Min(_updateRect.Y, rect.Y);
            updateRect.Width = Math.Max(_updateRect.X + _updateRect.Width - updateRect.X, rect.X + rect.Width - updateRect.X);
            updateRect.Height = Math.Max(_updateRect.Y + _updateRect.Height - updateRect.Y, rect.Y + rect.Height - updateRect.Y);

            _updateRect = updateRect;
        }


        private void LetTasksExecuteIndependent(List<IBlueBerryTask> tasks)
        {
            // The buffer is rebuilt from scratch on every call, so each task must output
            // everything it has drawn so far, not just what is new.
            _bitmapBuffer.Erase();

            List<IBlueBerryTask> paused_tasks = new List<IBlueBerryTask>();

            // Only unfinished tasks are paused; finished ones just output their final result.
            for (int ii = 0; ii < tasks.Count; ii++)
            {
                if (tasks[ii].IsFinished)   //checking
                    continue;

                tasks[ii].Pause();
                paused_tasks.Add(tasks[ii]);
            }

            // Each paused task is waited on before it outputs, so it is not changing its results
            // while they are copied. Output follows list order, so later tasks paint over earlier
            // ones, and every task must implement IMapDrawTask.
            for (int ii = 0; ii < tasks.Count; ii++)
            {
                if (paused_tasks.Contains(tasks[ii]))
                {
                    tasks[ii].WaitForPauseToFinish();
                }

                IMapDrawTask task = tasks[ii] as IMapDrawTask;
                task.OutputToDeviceContext(_bitmapBuffer);
            }

            // Resumes the unfinished tasks so they keep computing after the snapshot is taken.
            foreach (var task in tasks)
            {
                if (task.IsFinished)    //checking
                    continue;

                task.Resume();
            }

            // Overlay graphics go on top of all task output, and only when there is something to
            // draw and the buffer has a valid device context.
            if (!_graphicDrawer.IsEmpty() && _bitmapBuffer.GetHDC() != IntPtr.Zero)
            {
                _graphicDrawer.SetDeviceContext(_bitmapBuffer.GetHDC());
                _graphicDrawer.SetupDrawing();
                _graphicDrawer.SetTransformer(_transformer, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight());
                _graphicDrawer.Draw();
                _graphicDrawer.FinishDrawing();
            }

            // This only repaints the window; ExecuteLoop clears _updateRect after the final
            // composite.
            if (_updateRect.Height != 0 && _updateRect.Width != 0)
            {
              if (_control != null)
              {
                if (!((System.Windows.Forms.Control)_control).IsDisposed)
                  _control.Invalidate(_updateRect);
              }
            }
        }

        public override bool ExecuteLoop()
        {

            bool needExit = true;
            int elapsedTime = -1;
            if (_UpdateScreenAfterAllDone)
            {
              elapsedTime = Environment.TickCount - _LastUpdateStartTime;
            }

            // Only a running short uninterruptable task lets deferred-update mode keep holding the
            // screen back.
            bool noShortTask = true;
            foreach (var task in _mainCompositeTask.GetTasks())
            {
                IMapDrawTask drawTask = task as IMapDrawTask;
                // Tasks not yet started are skipped, so they neither keep the loop alive nor count
                // as running.
                if (task.Status == BlueBerryTaskStatus.Initial)
                {
                    if (task.IsCancelled == false && task.IsFinished == false)
                        continue;
                }

                if (task.IsCancelled == false && task.IsFinished == false)
                {
                    needExit = false;
                    if (drawTask.IsShortUninterruptableTask())
                    {
                        noShortTask = false;
                    }
                }
            }

            if (_UpdateScreenAfterAllDone)
            {
                // Deferral ends after 500 ms, when a TickCount wrap makes the difference negative,
                // or when no short task runs. For example, starting at 1000 and checking at 1600
                // gives 600 > 500.
                if (elapsedTime > 500 || elapsedTime < 0 || noShortTask)
                {	//if it's been long time it should redraw
                    _UpdateScreenAfterAllDone = false;
                }
                else if (_lastRedrawTick != 0 && Environment.TickCount - _lastRedrawTick > 500)
                {
                    _UpdateScreenAfterAllDone = false;
                }
            }

            // The snapshot keeps the task list fixed while tasks are paused and output.
            List<IBlueBerryTask> TasksSnap = (from task in _mainCompositeTask.GetTasks() select task).ToList<IBlueBerryTask>();

            if (needExit)
            {
                // All tasks are done, so do a final composite and reset the state so a later run
                // starts with an empty dirty rectangle.
                LetTasksExecuteIndependent(TasksSnap);
                _lastRedrawTick = Environment.TickCount;
                _UpdateScreenAfterAllDone = false;
                _updateRect = new Rectangle();
                return true;
            }

            if (_UpdateScreenAfterAllDone == false)
            {
                if (_control != null)
                    if (!((System.Windows.Forms.Control)_control).IsDisposed)
                    {
                        int timenow = Environment.TickCount;
                        int elapsed = timenow - m_iLastTick;

                        //for first update, we don't wait if it has longer interval
                        int timeout = _refreshInterval;
                        // The first refresh waits only 50 ms. Otherwise _refreshInterval applies:
                        // with the default 250, a refresh at tick 1000 allows the next one only
                        // after 1250.
                        if (_bFirstRefresh)
                            timeout = 50;

                        // A negative elapsed value means TickCount wrapped around, so a redraw is
                        // forced rather than stalling.
                        if (m_iLastTick == 0 || elapsed > timeout || elapsed < 0)
                        {
                            _bFirstRefresh = false;

                            LetTasksExecuteIndependent(TasksSnap);

                            _lastRedrawTick = Environment.TickCount;

                            m_iLastTick = Environment.TickCount;
                        }
                    }
            }

            return false;
        }

        public override void Start()
        {
            // Records the start time before starting, so the 500 ms deferral limit counts from
            // here.
            _LastUpdateStartTime = Environment.TickCount;
            base.Start();
        }

        public void StartWithoutBlankWindow()
        {
          // Holds back partial repaints while short uninterruptable tasks run, for up to 500 ms.
          _UpdateScreenAfterAllDone = true;
          Start();
        }

        public void StartWithBlankWindow()
        {
          _UpdateScreenAfterAllDone = false;
          Start();
        }
    }
}
