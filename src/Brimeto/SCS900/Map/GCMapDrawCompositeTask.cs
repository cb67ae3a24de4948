/*
 * Manages a group of map drawing tasks that all render into one shared native bitmap, which is
 * larger than the window by a margin on each side. SetWindowControl sizes that buffer and passes
 * the window to the child tasks, and SetTransformer sets the coordinate transform. Start and
 * StartWithoutBlankWindow cancel any running children and wait for them. They then build one
 * delegate that starts every child's draw, hand it to the task manager and start the command task,
 * which each child's StartDraw receives. StartWithoutBlankWindow can first shift the existing
 * picture by a pan offset using a second buffer.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Brimeto.Notelib;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.UI;
using Brimeto.SCS900.Framework.Map;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
	public class GCMapDrawCompositeTask : BlueBerryCompositeTask
	{
		private Form _mapControl;
		private IGCUIControl _control;
		/// <summary>
		/// The shared render target. Its size is the window plus twice the margin, so an 800x600
		/// window with margins of 100 and 50 gives a 1000x700 bitmap.
		/// </summary>
		private NativeBackgroundBitmap _bitmapBuffer;
		/// <summary>
		/// Scratch buffer used only for panning. It is created on first use in
		/// StartWithoutBlankWindow.
		/// </summary>
		private NativeBackgroundBitmap _bitmapBackup;
		private Rectangle _windowSize = new Rectangle();
		private IGCMapTransformer _transformer;
		private GCMapDrawCommandTask _mapDrawTask;
		
		/// <summary>
		/// Margin in pixels added on each side of the window's width; _iBufferY does the same for
		/// its height.
		/// </summary>
		private int _iBufferX;
		private int _iBufferY;
		
		public GCMapDrawCompositeTask()
		{
			_bitmapBuffer = new NativeBackgroundBitmap();
			_bitmapBackup = null;
			_mapDrawTask = new GCMapDrawCommandTask();
			// The command task gets this composite's buffer here. _control and _transformer are
			// still unset at this point, and SetWindowControl and SetTransformer pass them on
			// again later.
			_mapDrawTask._mainCompositeTask = this;
			_mapDrawTask._bitmapBuffer = _bitmapBuffer;
			_mapDrawTask._control = _control;
			_mapDrawTask._transformer = _transformer;
		}
		
		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (_bitmapBuffer != null)
				{
					_bitmapBuffer.Dispose();
					// Nulling the field makes a later Start return early instead of using a
					// disposed bitmap.
					_bitmapBuffer = null;
				}
				if (_bitmapBackup != null)
				{
					_bitmapBackup.Dispose();
					_bitmapBackup = null;
				}
			}
			base.Dispose(isDisposing);
		}
		
		public GCMapDrawCommandTask GetCommandTask()
		{
			return _mapDrawTask;
		}
		
		public NativeBackgroundBitmap GetBitmapBuffer()
		{
			return _bitmapBuffer;
		}
		
		public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
		{
			// Fast path: if both the window size and the buffer size match, only the control and
			// margins are updated, and the buffer keeps its picture. Otherwise drawing is
			// cancelled and the buffer is recreated and erased to the map template background
			// colour.
			if (_bitmapBuffer != null && (width == _windowSize.Width) && (height == _windowSize.Height)
			    && _bitmapBuffer.GetWidth() == width + iBufferX * 2 && _bitmapBuffer.GetHeight() == height + iBufferY * 2)
			{
				this._control = mapControl;
				_mapDrawTask._control = mapControl;
				this._iBufferX = iBufferX;
				this._iBufferY = iBufferY;
				
				foreach(IBlueBerryTask task in GetTasks())
				{
					IMapDrawTask mapTask = task as IMapDrawTask;
					mapTask.SetWindowControl(mapControl, width, height, iBufferX, iBufferY);
				}
				return;
			}
			
			// Drawing stops before the buffer the tasks render into is recreated.
			Cancel();
			_mapDrawTask.Cancel();
			
			this._control = mapControl;
			this._windowSize = new Rectangle(0, 0, width, height);
			
			if (_bitmapBuffer == null)
			{
				_bitmapBuffer = new NativeBackgroundBitmap();
			}
			_bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);
			_bitmapBuffer.SetBackgroundColor(NLWinAPI.ColorToRGB(MainMapClass.theMaps.ColorFromMapTemplateBGColor));
			_bitmapBuffer.Erase();
			_mapDrawTask._bitmapBuffer = _bitmapBuffer;
			_mapDrawTask._control = _control;
			
			foreach(IBlueBerryTask task in GetTasks())
			{
				IMapDrawTask mapTask = task as IMapDrawTask;
				mapTask.SetWindowControl(mapControl, width, height, iBufferX, iBufferY);
			}
			
			this._iBufferX = iBufferX;
			this._iBufferY = iBufferY;
		}
		
		public void SetTransformer(IGCMapTransformer transformer, int width, int height)
		{
			Cancel();
			this._transformer = transformer;
			
			_mapDrawTask._transformer = _transformer;
		}
		
		public void ResetBuffer()
		{
			if (_bitmapBuffer != null)
			{
				_bitmapBuffer.Dispose();
			}
			
			_bitmapBuffer = null;
		}
		
		public override void Start()
		{
			if (_bitmapBuffer == null)
				return;
			
			// In debug builds this assertion flags a buffer with no device context; release builds
			// just return on the next line.
			Debug.Assert(_bitmapBuffer.GetHDC() != IntPtr.Zero);
			
			if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
				return;
			
			OnStarting();

            _mapDrawTask.GraphicDrawer.RemoveTemporaryDrawingOperations();
			
			//开始画所有画图的工作
			Action drawAllTasks = null;
			// Cancel requests go to every child before any wait, so waiting on one child does not
			// delay the request to the next.
			foreach(IBlueBerryTask task in GetTasks())
			{
				IMapDrawTask mapTask = task as IMapDrawTask;
				mapTask.StartCancelRequest();
			}
			
			foreach(IBlueBerryTask task in GetTasks())
			{
				IMapDrawTask mapTask = task as IMapDrawTask;
				mapTask.WaitForCancelToFinish();
				mapTask.SetWindowControl(_control, _windowSize.Width, _windowSize.Height, _iBufferX, _iBufferY);
				drawAllTasks += () => mapTask.StartDraw(_transformer, _mapDrawTask);
			}
			
			// The chained delegate is stored rather than run here. Each part calls a child's
			// StartDraw with the current transformer and the command task.
			BlueBerryTaskManager.GetInstance().StartDrawAllTasksDelegate = drawAllTasks;
			
			// The whole client area is queued for update, skipped if the control is missing or
			// disposed.
			if (_control != null && !((Control)_control).IsDisposed)
				_mapDrawTask.AddUpdateRectangle(_control.ClientRectangle);
			
			_mapDrawTask.StartWithBlankWindow();
		}
		
		public void StartWithoutBlankWindow(int panX, int panY)
		{
			if (_bitmapBuffer == null)
				_bitmapBuffer = new NativeBackgroundBitmap();
			
			Debug.Assert(_bitmapBuffer.GetHDC() != IntPtr.Zero);
			
			if (_bitmapBuffer.GetHDC() == IntPtr.Zero)
				return;
			
			// With a zero offset the buffer's picture stays where it is.
			if (panX != 0 || panY != 0)
			{
				// The backup is created, or made again, at the size the main buffer has now, which
				// SetWindowControl changes with the window.
				if (_bitmapBackup == null || _bitmapBackup.GetWidth() != _bitmapBuffer.GetWidth() || _bitmapBackup.GetHeight() != _bitmapBuffer.GetHeight())
				{
					if (_bitmapBackup == null)
						_bitmapBackup = new NativeBackgroundBitmap();
					_bitmapBackup.CreateBitmap(_bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight());
					_bitmapBackup.SetBackgroundColor(_bitmapBuffer.GetBackgroundColor());
				}
				//二缓先擦除
				_bitmapBackup.Erase();
				//主缓先拿一张图画上去
				_bitmapBuffer.DrawBitmap(_bitmapBackup.GetHDC(), panX, panY, false);
				_bitmapBuffer.Erase();
				_bitmapBackup.DrawBitmap(_bitmapBuffer.GetHDC(), 0, 0, false);
			}

			OnStarting();
            _mapDrawTask.GraphicDrawer.RemoveTemporaryDrawingOperations();
			Action drawAllTasks = null;
			foreach(IBlueBerryTask task in GetTasks())
			{
				IMapDrawTask mapTask = task as IMapDrawTask;
				mapTask.StartCancelRequest();
			}
			foreach(IBlueBerryTask task in GetTasks())
			{
				IMapDrawTask mapTask = task as IMapDrawTask;
				mapTask.WaitForCancelToFinish();
				mapTask.SetWindowControl(_control, _windowSize.Width, _windowSize.Height, _iBufferX, _iBufferY);
				drawAllTasks += () => mapTask.StartDraw(_transformer, _mapDrawTask);
			}
			
			BlueBerryTaskManager.GetInstance().StartDrawAllTasksDelegate = drawAllTasks;
			
			if (_control != null && !((Control)_control).IsDisposed)
				_mapDrawTask.AddUpdateRectangle(_control.ClientRectangle);
			
			_mapDrawTask.StartWithoutBlankWindow();
		}
		
		/// <summary>
		/// Cancels the children through the base class, and the command task as well.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();
			_mapDrawTask.Cancel();
		}
		
		/// <summary>
		/// Returns true if any child is neither finished nor Undefined; with no children the result
		/// is false.
		/// </summary>
		public bool IsDrawing()
		{
			bool bResult = false;
			
			foreach(IBlueBerryTask task in GetTasks())
			{
				if (task.Status != BlueBerryTaskStatus.BLUE_BERRY_TASK_STATUS_FINISHED && task.Status != BlueBerryTaskStatus.Undefined)
				{
					bResult = true;
				}
			}
			return bResult;
		}
	}
}
