/*
 * Adapts a native DXF map drawing task to the IBlueBerryTask lifecycle. Each lifecycle member
 * first checks whether this task's map layer is hidden: background tasks (asForeground false)
 * check ShowSiteMap, and foreground tasks check ShowDesignMap. When the layer is hidden, a local
 * state machine in _status, _isFinished and _isCancelled takes over and finishes without drawing.
 * Otherwise the call goes to _nativeTask. The input setters call Cancel first, so a drawing in
 * progress is stopped before its inputs change.
 */
using System;
using System.Windows.Forms;
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.WorkflowArgs;
using Brimeto.Notelib;
using SCS900DxfUnmanaged;
using SCS900MapUnmanaged;
using Brimeto.SCS900.UI;

namespace Brimeto.SCS900.Map
{
	public class MapDxfBackgroundDrawTask : IDisposable, IBlueBerryTask
	{
		// drawing stuff
		protected bool _isDisposed = false;
		protected NativeDeviceContext _deviceContext;
		protected NativeLocation _location;
		protected NativeDxfFile _dxfFile;
		protected GCMapTransformer _transformer;
		protected Control _control;

		/// <summary>
		/// Created with the object and released in Dispose; Start, the avoidance-zone calls and the
		/// GPS updates all act on this one native instance.
		/// </summary>
		protected NativeMapDxfDrawTask _nativeTask = new NativeMapDxfDrawTask();
		public string fileName = null;
		public bool asForeground = false;
		public bool _isAvoidanceZone = false;
		public double _dAvoidanceZoneTolerance = 0.0;
		public bool _bEnableAvoidanceFlash = false;
		public bool _bSuspendAvoidanceZone = false;
		public bool _bEnableFlashZone = false;
		/// <summary>
		/// Only the control is kept; the size and buffer arguments are ignored. If mapControl is
		/// not a Control, the cast gives null and Start then skips SetHwnd.
		/// </summary>
		public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
		{
			_control = mapControl as Control;
		}
		protected BlueBerryTaskStatus _status = BlueBerryTaskStatus.Stop;
		protected bool _isFinished = false;
		protected bool _isCancelled = false;
		protected bool _isActive = false;
        public NativeDxfFile dxfFile
        {
            get { return _dxfFile; }
        }
		public MapDxfBackgroundDrawTask()
		{
		}
		/// <summary>
		/// The finalizer goes through the same release path as Dispose, because Dispose(bool) does
		/// not check isDisposing.
		/// </summary>
		~MapDxfBackgroundDrawTask()
		{
			Dispose(false);
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The _isDisposed guard makes a second call a no-op. The device context given to
		/// SetDeviceContext is disposed here too, so this task owns it once it is set.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if(!_isDisposed)
			{
				_nativeTask.Dispose();
                if (_deviceContext != null)
                    _deviceContext.Dispose();

				_isDisposed = true;
			}
		}
		public BlueBerryTaskStatus Status
		{
			get
			{
				// On the native path, native Stop is reported as Stop, and any other native status
				// is reported as Start.
				if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
					return _status;
				if(_nativeTask.GetStatus() == BlueBerryTaskStatus.Stop)
					return BlueBerryTaskStatus.Stop;
				return BlueBerryTaskStatus.Start;
			}
		}
		public bool IsFinished
		{
			get
			{
				if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
					return _isFinished;
				return _nativeTask.IsFinished();
			}
		}
		public bool IsCancelled
		{
			get
			{
				if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
					return _isCancelled;
				return _nativeTask.IsCancelled();
			}
		}

		///
		//	Start() is used to start the task.
		///
		public virtual void Start()
		{
			// With the layer hidden, the task is only marked started, so the next ExecuteOneStep
			// call finishes it without drawing.
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
			{
				Reset();
				_status = BlueBerryTaskStatus.Start;
				_isActive = true;
				return;
			}
			// The handle is passed only while the control exists and is not disposed; a null or
			// disposed control leaves the native window handle untouched.
			if(_control != null && !_control.IsDisposed)
				_nativeTask.SetHwnd(_control.Handle);
			// The DXF file, device context and transformer must be set beforehand; the transformer
			// is dereferenced here.
			_nativeTask.DrawDxf(_dxfFile, _deviceContext, _transformer.GetNativeTransformer(), _isAvoidanceZone);
		}

		///
		//	FinishNow() is used to request the task to start the preparation work to
		//	finish itself.
		///
		public bool FinishNow()
		{
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
			{
				// This path always returns true: an already finished, cancelled or stopped task is
				// left as it is, and a running one is marked finished.
				if(_isFinished || _isCancelled)
					return true;
				if(_status == BlueBerryTaskStatus.Stop)
					return true;
				_isFinished = true;
				_isActive = false;
			    _status = BlueBerryTaskStatus.Stop;
				return true;
			}
			return _nativeTask.FinishNow();
		}

		public void Reset()
		{
			// Clears the local flags but leaves _isActive as it was.
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
			{
				_status = BlueBerryTaskStatus.Stop;
				_isFinished = false;
				_isCancelled = false;
				return;
			}
			_nativeTask.Reset();
		}

		public void Pause()
		{
			// The local state machine has no pause, so pausing is a no-op while the layer is
			// hidden.
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
				return;
			_nativeTask.Pause();
		}

		public void WaitForPauseToFinish()
		{
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
				return;
			_nativeTask.WaitForPauseToFinish();
		}

		public void Resume()
		{
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
				return;
			_nativeTask.Resume();
		}

		/// <summary>
		/// Blocking: requests cancellation, then waits for it to complete.
		/// </summary>
		public void Cancel()
		{
			StartCancelRequest();
			WaitForCancelToFinish();
		}


		/// <summary>
		/// Records whether a native cancel was requested, so that WaitForCancelToFinish waits only
		/// when one is pending.
		/// </summary>
		private bool _cancelRequested = false;
		public void StartCancelRequest()
		{
			// Cleared first, so the early return below leaves it false and the later wait is
			// skipped.
			_cancelRequested = false;
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
			{
				// After the local task is marked cancelled, control falls through, and the native
				// task is asked to cancel as well.
				if(_isFinished || _isCancelled)
					return;
				_isCancelled = true;
				_isActive = false;
				_status = BlueBerryTaskStatus.Stop;
			}
			_nativeTask.StartCancelRequest();

			_cancelRequested = true;
		}
		public void WaitForCancelToFinish()
		{
			if(!_cancelRequested)
				return;
			_nativeTask.WaitForCancelToFinish();
			_cancelRequested = false;
		}

		/// <summary>
		/// ExecuteOneStep() is used to execute one chunk of calculation every time.
		/// </summary>
		public void ExecuteOneStep(BlueBerryTaskFrequency frequency)
		{
			// Example: after Start with the layer hidden, _status is Start. The first call sets
			// _isFinished and Stop, and every later call returns at the first check.
			if((!asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowSiteMap.BoolValue) || (asForeground && !Brimeto.SCS900.Framework.WorkflowArgs.MapOptionArgs.ShowDesignMap.BoolValue))
			{
				if(_isFinished || _isCancelled)
					return;
				if(_status == BlueBerryTaskStatus.Stop)
					return;
				_isFinished = true;
				_isActive = false;
				_status = BlueBerryTaskStatus.Stop;
				return;
			}
			// High maps to blueberry_high, and any other frequency maps to blueberry_low.
			_nativeTask.ExecuteOneStep(frequency == BlueBerryTaskFrequency.High ? NativeBlueBerryTaskFrequency.blueberry_high : NativeBlueBerryTaskFrequency.blueberry_low);
		}

		public int GPSPositionUpdated(NLLocation location)
		{
			// The location is copied into a native point and kept in _location; the native result
			// is returned unchanged.
			_location = new NativeLocation(location.x, location.y, location.z);
			return _nativeTask.GPSPositionUpdated(_location);
		}
		public void SetExtents(double top, double bottom, double left, double right)
		{
			Cancel();
			_nativeTask.SetExtents(top, bottom, left, right);
		}
		public bool SetUnits(int iSurveyUnits)
		{
			return _nativeTask.SetUnits(iSurveyUnits);
		}
		public void SuspendAvoidanceZoneOperation(bool bSuspend)
		{
			_nativeTask.SuspendAvoidanceZoneOperation(bSuspend);
		}
		public bool CreateAvoidanceZones(NativeDxfFile dxfFile)
		{
			// Replaces _dxfFile, so the next Start draws the file the zones were built from.
			Cancel();
			_dxfFile = dxfFile;
			return _nativeTask.CreateAvoidanceZones(_dxfFile);
		}
		public bool CreateWarningZones(double dAvoidanceZoneTolerance)
		{
			Cancel();
			// The tolerance goes straight to the native task and is not stored in
			// _dAvoidanceZoneTolerance.
			return _nativeTask.CreateWarningZones(dAvoidanceZoneTolerance);
		}
		public void DrawFlashZone(bool bFlashZoneNow)
		{
			// Unlike the setters, this does not cancel first; it draws with the current device
			// context and transformer.
			_nativeTask.DrawFlashZone(_deviceContext, _transformer.GetNativeTransformer(), bFlashZoneNow);
		}

		public bool SuspendAvoidanceZone { get { return _bSuspendAvoidanceZone; } set { _bSuspendAvoidanceZone = value; } }

		public bool EnableAvoidanceFlash { get { return _bEnableAvoidanceFlash; } set { _bEnableAvoidanceFlash = value; } }

		public bool EnableFlashZone { get { return _bEnableFlashZone; } set { _bEnableFlashZone = value; } }

		#region IBlueBerryTask Members
		public virtual void OnHint(BlueBerryHint hint)
		{
		}

		public void OnHints()
		{
			// Hands this task to the shared hint manager; OnHint above does nothing here and can
			// be overridden.
			BlueBerryHintManager.GetInstance().ProcessHintTask(this);
		}

		#endregion
		public void SetDxfFile(NativeDxfFile dxfFile)
		{
			Cancel();
			_dxfFile = dxfFile;
		}
		public void SetDeviceContext(NativeDeviceContext deviceContext)
		{
			Cancel();
			_deviceContext = deviceContext;
		}
		public void SetTransformer(GCMapTransformer transformer)
		{
			Cancel();
			_transformer = transformer;
		}
		public void SetAvoidanceZoneTolerance(double dAvoidanceZoneTolerance)
		{
			Cancel();
			// Only stores the value; it is not passed on to the native task here.
			_dAvoidanceZoneTolerance = dAvoidanceZoneTolerance;
		}
	}
}
