/*
 * Keeps one drawing task per loaded DXF design file, avoidance-zone file or in-memory entity list,
 * and draws them all into one shared off-screen bitmap. UpdateTaskList chains the tasks into a
 * linked list of sequence steps, which the base sequence task runs after Start erases the bitmap.
 * Each open or close cancels any running pass, rebuilds the chain, asks the draw command task to
 * repaint the whole view and restarts drawing if the bitmap has a device context. Avoidance-zone
 * calls go to the task flagged as an avoidance zone, and query methods walk the line, arc and
 * circle entities of foreground files, converting between meters and user units.
 */
namespace Brimeto.SCS900.Map
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Linq;

	using SCS900DxfUnmanaged;
	using SCS900MapUnmanaged;
	using Brimeto.Notelib;
	using Brimeto.Notelib.Units;
	using Brimeto.SCS900.UI;
	using Brimeto.SCS900.BlueBerryTask;
	using Brimeto.SCS900.Framework;
	using Brimeto.SCS900.Framework.Map;
	using Brimeto.SCS900.Framework.WorkflowArgs;
	using Brimeto.SCS900.Framework.Data;

	/// <summary>
	/// Runs as a sequence task whose steps are the entries of m_DxfTasks in list order.
	/// SetWindowControl sizes the shared bitmap, and SetTransformer or StartDraw set the view all
	/// tasks draw with.
	/// </summary>
	public class GCMapDrawDxfBackgroundTask : BlueBerrySequenceTask, IDisposable, IMapDrawTask, IBlueBerryTask, IBlueBerryTaskWithCancelRequest
    {
        /// <summary>
        /// Values matched against GetRecType cast to int. Record type 2 is read as a polyline, and
        /// 6 and 7 as an arc or a circle.
        /// </summary>
        private const int LineRecordType = 2;
        private const int ArcRecordType = 6;
        private const int CircleRecordType = 7;

        /// <summary>
        /// Head of the step chain built by UpdateTaskList. It is null while no tasks are loaded.
        /// </summary>
        protected BlueBerrySequenceTaskStep m_FirstStep;
        /// <summary>
        /// A clone of the caller's transformer, shared by every task. SetTransformer and StartDraw
        /// replace it and push it to all tasks.
        /// </summary>
        protected GCMapTransformer _transformer;
        /// <summary>
        /// Set only by StartDraw. Until then, list changes request no repaint and Start launches no
        /// command task.
        /// </summary>
        private GCMapDrawCommandTask _drawCommandTask;
        protected Form _form;
        protected IGCUIControl _control;
        /// <summary>
        /// Margins on each side of the visible area. The bitmap is width + 2 * m_iBufferX wide and
        /// height + 2 * m_iBufferY high, so 640x480 with margins 50 and 40 gives 740x560.
        /// </summary>
        protected int m_iBufferX;
        protected int m_iBufferY;
        /// <summary>
        /// Order matters here: it sets the step order, and avoidance calls go to the first task
        /// flagged as an avoidance zone.
        /// </summary>
        protected List<MapDxfBackgroundDrawTask> m_DxfTasks = new List<MapDxfBackgroundDrawTask>();
        /// <summary>
        /// Rebuilt by UpdateTaskList from foreground files only.
        /// </summary>
        protected List<NativeDxfLayer> m_DxfLayers = new List<NativeDxfLayer>();
        /// <summary>
        /// Render target shared by all tasks through its device context. It can be null after
        /// Dispose or ResetBuffer and is recreated when needed by the open methods,
        /// SetWindowControl and StartDraw.
        /// </summary>
        protected NativeBackgroundBitmap _bitmapBuffer = new NativeBackgroundBitmap();
        /// <summary>
        /// Only Width and Height are ever assigned (in SetWindowControl), so the location stays at
        /// the origin.
        /// </summary>
        protected Rectangle _deviceRect = default(Rectangle);

		public GCMapDrawDxfBackgroundTask()
        {
            this.m_FirstStep = null;
        }

        /// <summary>
        /// Releases the native bitmap only on the managed disposal path, before the base class
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (_bitmapBuffer != null)
                {
                    _bitmapBuffer.Dispose();
                    _bitmapBuffer = null;
                }
            }

            base.Dispose(isDisposing);
        }

        public bool IsShortUninterruptableTask()
        {
            return true;
        }

        /// <summary>
        /// With the bitmap gone, Start and OutputToDeviceContext return at once until some other
        /// method creates a new bitmap.
        /// </summary>
        public void ResetBuffer()
        {
            if (_bitmapBuffer != null)
            {
                _bitmapBuffer.Dispose();
                _bitmapBuffer = null;
            }
        }

        #region IMapDrawTask Members

        /// <summary>
        /// Rewinds to the first step so each run draws every task from the top of the chain.
        /// </summary>
        public override void OnStarting()
        {
            _nextStep = m_FirstStep;
        }

        /// <summary>
        /// Sends the current size and margins to every task, clears the bitmap, runs the step chain
        /// and then starts the command task. It does nothing if there is no bitmap, no device
        /// context or no task.
        /// </summary>
        public override void Start()
        {
            // Stops a pass in progress first, so no step is still drawing while the bitmap is
            // erased and the chain restarts.
            Cancel();

            if (_bitmapBuffer == null) { return; }
            if (_bitmapBuffer.GetHDC() == IntPtr.Zero) { return; }
            int iCount = this.m_DxfTasks.Count;
            if (iCount == 0) { return; }

            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                task.SetWindowControl(_control, _deviceRect.Width, _deviceRect.Height, this.m_iBufferX, this.m_iBufferY );
            }

            // Fills the bitmap with its background colour so nothing from the previous view
            // remains. OutputToDeviceContext later treats that colour as transparent.
            _bitmapBuffer.Erase();

            base.Start();

            // Present only after StartDraw has handed one over.
            if (_drawCommandTask != null)
            {
                _drawCommandTask.Start();
            }
        }

        /// <summary>
        /// Open a design file in Dxf format.
        /// </summary>
        public bool OpenDesignDxfFile(string fileName, object internalObject, bool asForeground)
        {
            // A file name that is already loaded returns true at once, with no reload, no cancel
            // and no redraw.
            int taskIndex = m_DxfTasks.FindIndex(e => e.fileName == fileName);

            if (taskIndex >= 0)
            {
                return true;
            }

            // Stops drawing before the task list changes, since running steps belong to the
            // current list.
            this.Cancel();

            // A parsed NativeDxfFile passed in is used as is. When null is passed, the file is
            // read from disk instead.
            NativeDxfFile nativeDxfFile = internalObject as NativeDxfFile;
            if (nativeDxfFile == null)
            {
                if (internalObject == null)
                {
                    nativeDxfFile = new NativeDxfFile();
                    NativeDxfReader nativeDxfReader = null;

                    try
                    {
                        nativeDxfReader = new NativeDxfReader(false);

                        // A non-zero result counts as a failed read. The half-filled file is
                        // disposed, and false is returned with the task list unchanged.
                        if (nativeDxfReader.ReadDXF(fileName, nativeDxfFile) != 0)
                        {
                            nativeDxfFile.Dispose();
                            return false;
                        }
                    }
                    finally
                    {
                        // The reader is disposed whether the read succeeds or fails; the parsed
                        // file lives on in the new task.
                        if (nativeDxfReader != null)
                        {
                            nativeDxfReader.Dispose();
                        }
                    }
                }
            }

            // Recreates the bitmap if ResetBuffer or Dispose dropped it. Its size is set later by
            // SetWindowControl.
            if (_bitmapBuffer == null)
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }

            // The new task draws into the shared bitmap with the shared transformer. fileName is
            // used for duplicate lookup and closing, and asForeground decides whether its layers
            // and entities are collected.
            MapDxfBackgroundDrawTask dxfTask = new MapDxfBackgroundDrawTask();

            dxfTask.SetDxfFile(nativeDxfFile);
            dxfTask.SetDeviceContext(_bitmapBuffer.GetDC());
            dxfTask.SetTransformer(_transformer);
            dxfTask.fileName = fileName;
            dxfTask.asForeground = asForeground;
            this.m_DxfTasks.Add(dxfTask);

            // Rebuilding adds the task as a step and collects its layers again if it is a
            // foreground file.
            this.UpdateTaskList();

            // The whole view is marked for repaint, since the new file may cover any part of it.
            if (_drawCommandTask != null)
            {
                _drawCommandTask.AddUpdateRectangle(_deviceRect);
            }

            // Without a device context, drawing waits for a later Start, such as the one in
            // StartDraw.
            if (_bitmapBuffer.GetHDC() != IntPtr.Zero)
            {
                this.Start();
            }

            return true;
        }

        /// <summary>
        /// Open a Avoidance Zone DXF file.
        /// </summary>
        public bool LoadAvoidanceDxfFile(string fileName, object internalObject, bool asForeground)
        {
            // A name that is already loaded returns true, even when it was loaded as a design file
            // and so is not flagged as an avoidance zone.
            int taskIndex = this.m_DxfTasks.FindIndex(e => e.fileName == fileName);

            if (taskIndex >= 0)
            {
                return true;
            }

            this.Cancel();

            NativeDxfFile nativeDxfFile = internalObject as NativeDxfFile;
            if (nativeDxfFile == null)
            {
                if (internalObject == null)
                {
                    nativeDxfFile = new NativeDxfFile();
                    NativeDxfReader nativeDxfReader = null;

                    try
                    {
                        nativeDxfReader = new NativeDxfReader(false);

                        if (nativeDxfReader.ReadDXF(fileName, nativeDxfFile) != 0)
                        {
                            nativeDxfFile.Dispose();
                            return false;
                        }
                    }
                    finally
                    {
                        if (nativeDxfReader != null)
                        {
                            nativeDxfReader.Dispose();
                        }
                    }
                }
            }

            if (_bitmapBuffer == null)
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }

            MapDxfBackgroundDrawTask dxfTask = new MapDxfBackgroundDrawTask();

            dxfTask.SetDxfFile(nativeDxfFile);
            // The flag makes this task the target of the avoidance-zone methods and properties
            // below.
            dxfTask._isAvoidanceZone = true;
            dxfTask.SetDeviceContext(_bitmapBuffer.GetDC());
            dxfTask.SetTransformer(_transformer);
            dxfTask.fileName = fileName;
            dxfTask.asForeground = asForeground;
            // The task starts suspended; calling SuspendAvoidanceZoneOperation(false) on this
            // class resumes it.
            dxfTask.SuspendAvoidanceZoneOperation(true);
            this.m_DxfTasks.Add(dxfTask);
            this.UpdateTaskList();
            if (this._drawCommandTask != null)
            {
                _drawCommandTask.AddUpdateRectangle(_deviceRect);
            }

            // Same redraw condition as for design files, read through the DC object.
            if (_bitmapBuffer.GetDC().m_hDC != IntPtr.Zero)
            {
                this.Start();
            }

            return true;
        }

        /// <summary>
        /// Walks the tasks to the first avoidance task whose tolerance differs from the new value,
        /// applies the value there and stops. With flagged tasks at 1.0 and 2.0 and a new value of
        /// 1.0, the first is skipped and the second is set.
        /// </summary>
        public void UpdateAvoidanceZoneTolerance(double dAvoidanceZoneTolerance)
        {
            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                if (task._isAvoidanceZone)
                {
                    if (task._dAvoidanceZoneTolerance != dAvoidanceZoneTolerance)
                    {
                        task.SetAvoidanceZoneTolerance(dAvoidanceZoneTolerance);
                        break;
                    }
                }
                continue;
            }
        }

        /// <summary>
        /// Passes the file to the first avoidance task. Returns false when the argument is null or
        /// no task is flagged.
        /// </summary>
        public bool CreateAvoidanceZones(object internalObject)
        {
            NativeDxfFile file = internalObject as NativeDxfFile;
            if (internalObject == null)
            {
                return false;
            }

            bool isCreateZoneSuccess = false;
            if (m_DxfTasks != null)
            {
                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        isCreateZoneSuccess = task.CreateAvoidanceZones(file);
                        break;
                    }
                }
            }
            return isCreateZoneSuccess;
        }

        /// <summary>
        /// Only the first avoidance task builds warning zones. The result is false when none is
        /// loaded.
        /// </summary>
        public bool CreateWarningZones(double dAvoidanceZoneTolerance)
        {
            bool isCreateZoneSuccess = false;

            foreach (MapDxfBackgroundDrawTask dxfTask in this.m_DxfTasks)
            {
                if (dxfTask._isAvoidanceZone)
                {
                    isCreateZoneSuccess = dxfTask.CreateWarningZones(dAvoidanceZoneTolerance);

                    break;
                }
            }

            return isCreateZoneSuccess;
        }

        /// <summary>
        /// Returns the first avoidance task's result for the new position, or -1 when no avoidance
        /// task is loaded.
        /// </summary>
        public int GPSPositionUpdated(NLLocation location)
        {
            if (this.m_DxfTasks != null)
            {
                foreach (MapDxfBackgroundDrawTask dxfTask in this.m_DxfTasks)
                {
                    if (dxfTask._isAvoidanceZone)
                    {
                        return dxfTask.GPSPositionUpdated(location);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns false when no avoidance task is loaded; otherwise it returns the first one's
        /// result.
        /// </summary>
        public bool SetUnits(int iSurveyUnits)
        {
            bool result = false;
            foreach (MapDxfBackgroundDrawTask task in this.m_DxfTasks)
            {
                if (task._isAvoidanceZone)
                {
                    result = task.SetUnits(iSurveyUnits);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reaches only the first flagged task, unlike the SuspendAvoidanceZone setter, which
        /// reaches all of them.
        /// </summary>
        public void SuspendAvoidanceZoneOperation(bool bSuspend)
        {
            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                if (task._isAvoidanceZone)
                {
                    task.SuspendAvoidanceZoneOperation(bSuspend);
                    break;
                }
            }
        }

        /// <summary>
        /// Extents go to the first avoidance task only, passed in top, bottom, left, right order.
        /// </summary>
        public void SetExtents(double top, double bottom, double left, double right)
        {
            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                if (task._isAvoidanceZone)
                {
                    task.SetExtents(top, bottom, left, right);
                    break;
                }
            }
        }

        /// <summary>
        /// Only the first avoidance task draws the flash zone.
        /// </summary>
        public void DrawFlashZone(bool bFlashZoneNow)
        {
            foreach (MapDxfBackgroundDrawTask task in this.m_DxfTasks)
            {
                if (task._isAvoidanceZone)
                {
                    task.DrawFlashZone(bFlashZoneNow);
                    break;
                }
            }
        }

        /// <summary>
        /// The loops do not stop early: the getter reports the last flagged task's value (false if
        /// none), and the setter applies the value to every flagged task.
        /// </summary>
        public bool SuspendAvoidanceZone
        {
            get
            {
                bool bSuspend = false;

                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        bSuspend = task.SuspendAvoidanceZone;
                    }
                }

                return bSuspend;
            }

            set
            {
                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        task.SuspendAvoidanceZone = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern: read from the last avoidance task, written to all avoidance tasks.
        /// </summary>
        public bool EnableAvoidanceFlash
        {
            get
            {
                bool bAvoidanceFlash = false;

                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        bAvoidanceFlash = task.EnableAvoidanceFlash;
                    }
                }

                return bAvoidanceFlash;
            }

            set
            {
                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        task.EnableAvoidanceFlash = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern: read from the last avoidance task, written to all avoidance tasks.
        /// </summary>
        public bool EnableFlashZone
        {
            get
            {
                bool bFlashZone = false;

                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        bFlashZone = task.EnableFlashZone;
                    }
                }

                return bFlashZone;
            }

            set
            {
                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    if (task._isAvoidanceZone)
                    {
                        task.EnableFlashZone = value;
                    }
                }
            }
        }

        /// <summary>
        /// Wraps an in-memory entity list in a new NativeDxfFile and adds it as a drawing task,
        /// with the same rebuild, repaint and restart steps as opening a file.
        /// </summary>
        public bool OpenDxfEntities(object internalObject)
        {
            List<NativeDxfEntity> entities = internalObject as List<NativeDxfEntity>;
            int dxfCount = entities.Count;
            // An empty list returns false before anything is cancelled or changed.
            if (dxfCount <= 0)
            {
                return false;
            }

            this.Cancel();

            if (_bitmapBuffer == null)
            {
                _bitmapBuffer = new NativeBackgroundBitmap();
            }

            // This task gets no file name or foreground flag, so lookups by name never find it.
            MapDxfBackgroundDrawTask dxfTask = new MapDxfBackgroundDrawTask();

            dxfTask.SetDxfFile(new NativeDxfFile(entities));

            dxfTask.SetDeviceContext(_bitmapBuffer.GetDC());
            dxfTask.SetTransformer(_transformer);

            m_DxfTasks.Add(dxfTask);

            this.UpdateTaskList();

            if (_drawCommandTask != null)
            {
                _drawCommandTask.AddUpdateRectangle(_deviceRect);
            }

            if (_bitmapBuffer.GetDC().m_hDC != IntPtr.Zero)
            {
                this.Start();
            }

            return true;
        }

        /// <summary>
        /// The result is a deferred query over the live list. Adding or closing files while
        /// enumerating it makes List enumeration throw InvalidOperationException.
        /// </summary>
        public IEnumerable<string> GetDesignFileNames()
        {
            return this.m_DxfTasks.Select(e => e.fileName);
        }

        /// <summary>
        /// Background files are the tasks opened with asForeground false. The query is deferred,
        /// like the other file queries.
        /// </summary>
        public IEnumerable<NativeDxfFile> GetBackgroundDxfFiles()
        {
            return this.m_DxfTasks.Where(e => e.asForeground == false)
                                  .Select(e => e.dxfFile);
        }

        /// <summary>
        /// Clears the extents of every loaded file, foreground and background.
        /// </summary>
        public void ResetDxfExtents()
        {
            foreach(NativeDxfFile dxf in this.m_DxfTasks.Select(e => e.dxfFile))
            {
                dxf.SetEmptyExtents();
            }
        }

        public IEnumerable<NativeDxfFile> GetForegroundDxfFiles()
        {
            return this.m_DxfTasks.Where(e => e.asForeground == true )
                                  .Select(e => e.dxfFile);
        }

        /// <summary>
        /// Yields the names of polylines, arcs and circles in foreground files, skipping unnamed
        /// entities and keeping duplicates. Because this is an iterator, the ShowDesignMap check
        /// runs when enumeration starts, not when the method is called.
        /// </summary>
        public IEnumerable<string> GetForegroundDxfLineEntityNames()
        {
            if (!MapOptionArgs.ShowDesignMap.BoolValue)
            {
                yield break;
            }

            foreach (NativeDxfFile design in this.GetForegroundDxfFiles())
            {
                NativeDxfLineIterator it;
                NativeDxfEntity entity;
                NativeDxfPLine line;
                NativeDxfArc arc;

                it = new NativeDxfLineIterator(design, true);

                while ((entity = it.Iterate()) != null)
                {
                    if ((int)entity.GetRecType() == LineRecordType)
                    {
                        // Reads the entity as a polyline through its native pointer so its name
                        // can be read.
                        line = new NativeDxfPLine(NativeDxfEntity.getCPtr(entity), false);
                        if (!String.IsNullOrEmpty(line.GetName()))
                        {
                            yield return line.GetName();
                        }
                    }
                    else if ((int)entity.GetRecType() == ArcRecordType ||
                             (int)entity.GetRecType() == CircleRecordType)
                    {
                        arc = new NativeDxfArc(NativeDxfEntity.getCPtr(entity), false);

                        if (!String.IsNullOrEmpty(arc.GetName()))
                        {
                            yield return arc.GetName();
                        }
                    }

                }
            }

            yield break;
        }

        /// <summary>
        /// itemUnits is meters per one user unit, used to scale entity coordinates, which are in
        /// user units, into meters. For a feet survey unit, a 100-unit line becomes about 30.48 m.
        /// </summary>
        public IEnumerable<SCS900Polyline> GetForegroundDxfLineEntities( bool includeUnnamedLines, bool includeArcsCircles )
        {
            double itemUnits = NLConvert.UserUnitsToMeters(1.0, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);

            if (!MapOptionArgs.ShowDesignMap.BoolValue)
            {
                yield break;
            }

            foreach (NativeDxfFile design in this.GetForegroundDxfFiles())
            {
                NativeDxfLineIterator it;
                NativeDxfEntity entity;
                NativeDxfPLine line;
                NativeDxfArc arc;

                it = new NativeDxfLineIterator(design, true);

                while ((entity = it.Iterate()) != null)
                {
                    if ((int)entity.GetRecType() == LineRecordType)
                    {
                        line = new NativeDxfPLine(NativeDxfEntity.getCPtr(entity), false);
                        // includeUnnamedLines also lets unnamed arcs and circles through. Arcs and
                        // circles are skipped entirely unless includeArcsCircles is true.
                        if ( includeUnnamedLines || !String.IsNullOrEmpty(line.GetName()))
                        {
                            yield return SCS900DxfUnmanagedLib.ConvertLine(line, itemUnits);
                        }
                    }
                    else if (includeArcsCircles && ((int)entity.GetRecType() == ArcRecordType ||
                             (int)entity.GetRecType() == CircleRecordType))
                    {
                        arc = new NativeDxfArc(NativeDxfEntity.getCPtr(entity), false);

                        if ( includeUnnamedLines || !String.IsNullOrEmpty(arc.GetName()))
                        {
                            yield return SCS900DxfUnmanagedLib.ConvertLine(arc, itemUnits);
                        }
                    }

                }
            }

            yield break;
        }

        /// <summary>
        /// Yields, in meters, every foreground polyline, arc or circle whose name exactly equals
        /// name, using ordinal, case-sensitive string comparison.
        /// </summary>
        public IEnumerable<SCS900Polyline> GetNamedForegroundDxfLineEntities( string name )
        {
            double itemUnits = NLConvert.UserUnitsToMeters( 1.0, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue );

            if (!MapOptionArgs.ShowDesignMap.BoolValue)
            {
                yield break;
            }

            foreach (NativeDxfFile design in this.GetForegroundDxfFiles())
            {
                NativeDxfLineIterator it;
                NativeDxfEntity entity;
                NativeDxfPLine line;
                NativeDxfArc arc;

                it = new NativeDxfLineIterator( design, true );

                while ((entity = it.Iterate()) != null)
                {
                    if ((int)entity.GetRecType() == LineRecordType)
                    {
                        line = new NativeDxfPLine( NativeDxfEntity.getCPtr(entity), false );
                        if (line.GetName() != name) { continue; }

                        yield return SCS900DxfUnmanagedLib.ConvertLine(line, itemUnits );
                    }
                    else if ( (int)entity.GetRecType() == ArcRecordType ||
                             (int)entity.GetRecType() == CircleRecordType)
                    {
                        arc = new NativeDxfArc( NativeDxfEntity.getCPtr(entity), false );
                        if (arc.GetName() != name) { continue; }

                        yield return SCS900DxfUnmanagedLib.ConvertLine(arc, itemUnits);
                    }

                }
            }

            yield break;
            }

        /// <summary>
        /// Takes a point and radius in meters and scales them into the files' user units before the
        /// spatial iterator searches. For a feet survey unit, a 0.5 m radius becomes about 1.64 ft.
        /// </summary>
        public IEnumerable<NativeDxfEntity> SelectForegroundDxfLineEntities( double x, double y, double dSearchRadius)
        {
            if (!MapOptionArgs.ShowDesignMap.BoolValue)
            {
                yield break;
            }

            double itemUnits = NLConvert.MetersToUserUnits(1.0, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);

            x *=  itemUnits;
            y *=  itemUnits;
            dSearchRadius *= itemUnits;

            foreach (NativeDxfFile design in this.GetForegroundDxfFiles())
            {
                NativeDxfLineIterator it = new NativeDxfLineIterator( design, x, y, dSearchRadius, true );

                NativeDxfEntity entity;
                while ((entity = it.Iterate()) != null)
                {
                    // Every entity the iterator finds is yielded, whatever its record type;
                    // callers filter by type.
                    yield return entity;
                }
            }
        }

        /// <summary>
        /// Converts the entities found near a point, all inputs in meters, back into polylines in
        /// meters. Entities that are not polylines, arcs or circles are dropped.
        /// </summary>
        public IEnumerable<SCS900Polyline> SelectForegroundDxfLines( double x, double y, double dSearchRadius )
        {
            double itemUnits = NLConvert.UserUnitsToMeters(1.0, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);

            foreach (NativeDxfEntity entity in this.SelectForegroundDxfLineEntities(x, y, dSearchRadius))
            {
				SCS900Polyline polyLine = null;
                if ((int)entity.GetRecType() == LineRecordType)
                {
                    NativeDxfPLine dxfPolyLine = new NativeDxfPLine(NativeDxfEntity.getCPtr(entity), false);
                    polyLine = SCS900DxfUnmanagedLib.ConvertLine(dxfPolyLine, itemUnits);

					yield return polyLine;
                    continue;
                }

                NativeDxfArc dxfArc;

                // Arcs and circles share one conversion; other record types yield nothing.
                switch ((int)entity.GetRecType())
                {
                    case CircleRecordType:
                    case ArcRecordType:
                        dxfArc = new NativeDxfArc(NativeDxfEntity.getCPtr(entity), false);
                        polyLine = SCS900DxfUnmanagedLib.ConvertLine(dxfArc, itemUnits);
                        yield return polyLine;
                        break;
                    default:
                        break;
                }
            }

            yield break;
        }

        public IEnumerable<NativeDxfFile> GetDesignDxfFiles()
        {
            return this.m_DxfTasks.Select(e => e.dxfFile);
        }

        /// <summary>
        /// Holds the layers gathered by the last UpdateTaskList, so it is empty until a foreground
        /// file is loaded.
        /// </summary>
        public IEnumerable<NativeDxfLayer> GetDxfLayers()
        {
            return m_DxfLayers;
        }

        /// <summary>
        /// An unknown name returns without cancelling or redrawing. Otherwise the first task with
        /// that name is removed, and the view is rebuilt, repainted and restarted.
        /// </summary>
        public void CloseDesignFile(string fileName)
        {
            int taskIndex = this.m_DxfTasks.FindIndex( e => e.fileName == fileName );
            if (taskIndex < 0)
            {
                return;
            }

            this.Cancel();

            m_DxfTasks.Remove(m_DxfTasks.Find(e => e.fileName == fileName));

            this.UpdateTaskList();

            if (this._drawCommandTask != null)
            {
                _drawCommandTask.AddUpdateRectangle(_deviceRect);
            }

            // The bitmap is null-checked here because ResetBuffer may have dropped it.
            if (_bitmapBuffer != null && _bitmapBuffer.GetHDC() != IntPtr.Zero)
            {
                this.Start();
            }
        }

        /// <summary>
        /// Rebuilds the step chain from scratch, one step per task in list order. Along the way it
        /// gathers layers from foreground files and applies their visibility settings.
        /// </summary>
        public void UpdateTaskList()
        {
            this.Cancel();
            this.m_FirstStep = null;
            BlueBerrySequenceTaskStep lastStep = null;
            m_DxfLayers.Clear();
            /* Create a linked list of the tasks we need to perform */
            foreach (MapDxfBackgroundDrawTask task in this.m_DxfTasks)
            {
                if (task.asForeground)
                {
                    int layerCount = task.dxfFile.GetLayerCount();

                    for (int j = 0; j < layerCount; j++)
                    {
                        NativeDxfLayer layer = task.dxfFile.GetLayer(j);
                        m_DxfLayers.Add(layer);

                        // Layers named in ShowLayers take its visibility: ShowLayers["Curbs"] set
                        // to false makes that layer frozen. Layers not named there keep their
                        // current frozen state.
                        if (MapOptionArgs.ShowLayers.ContainsKey(layer.LayerName()))
                        {
                            layer.m_bFrozen = !MapOptionArgs.ShowLayers[layer.LayerName()].BoolValue;
                        }
                    }

                    // Only foreground files have their extents cleared on each rebuild.
                    task.dxfFile.SetEmptyExtents();
                }

                if (lastStep == null)
                {
                    this.m_FirstStep = new BlueBerrySequenceTaskStep(task);
                    lastStep = m_FirstStep;
                }
                else
                {
                    BlueBerrySequenceTaskStep newStep = new BlueBerrySequenceTaskStep(task);
                    lastStep.SetNextTask(newStep);
                    lastStep = newStep;
                }
            }

           // With no tasks this is null, so a later run has no step to execute.
           _nextStep = this.m_FirstStep;
        }

        /// <summary>
        /// Copies the whole buffer, margins included, onto the target starting at its origin.
        /// Pixels in the buffer's background colour are skipped, so design lines overlay what is
        /// already drawn.
        /// </summary>
        public void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap)
        {
            int count = m_DxfTasks.Count;
            if (count == 0)
                return;

            if (_bitmapBuffer == null)
                return;

            backgroundBitmap.TransparentBlt(0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(),
            _bitmapBuffer.GetHDC(), 0, 0, _bitmapBuffer.GetWidth(), _bitmapBuffer.GetHeight(), _bitmapBuffer.GetBackgroundColor());
        }

        /// <summary>
        /// Recreates the bitmap only when the visible size or the margins change; a call with the
        /// same values only swaps the control. Changed margins are caught through the expected
        /// bitmap size: margins going from 50 to 60 on a 640-wide view expect 760 instead of 740.
        /// </summary>
        public void SetWindowControl(IGCUIControl mapControl, int width, int height, int iBufferX, int iBufferY)
        {
            if (_bitmapBuffer == null || 
                _deviceRect.Width != width ||
                _deviceRect.Height != height ||
                _bitmapBuffer.GetWidth() != width + iBufferX * 2 ||
                _bitmapBuffer.GetHeight() != height + iBufferY * 2 )
            {
                Cancel();

                _control = mapControl;
                if (_bitmapBuffer == null)
                {
                    _bitmapBuffer = new NativeBackgroundBitmap();
                }

                // The bitmap is sized to the visible area plus a margin on every side.
                _bitmapBuffer.CreateBitmap(width + iBufferX * 2, height + iBufferY * 2);

                _bitmapBuffer.SetBackgroundColor( NLWinAPI.ColorToRGB(MainMapClass.theMaps.DxfBackgroundColor) );

                _bitmapBuffer.Erase();

                _deviceRect.Width = width;

                _deviceRect.Height = height;

                // Every task is pointed at the device context of the bitmap just set up.
                foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
                {
                    task.SetDeviceContext(_bitmapBuffer.GetDC());
                }

                m_iBufferX = iBufferX;
                m_iBufferY = iBufferY;
            }
            else
            {
                _control = mapControl;
            }
        }

        /// <summary>
        /// Converts the caller's view rectangle from meters to user units and maps it onto the
        /// device rectangle with a private clone of the transformer. All tasks get that clone. It
        /// does not start a redraw; StartDraw does.
        /// </summary>
        public void SetTransformer(IGCMapTransformer transformer)
        {
            Cancel();

            double left, bottom, right, top;

            transformer.GetViewRect(out left, out bottom, out right, out top);

            left = NLConvert.MetersToUserUnits(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            bottom = NLConvert.MetersToUserUnits(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            right = NLConvert.MetersToUserUnits(right, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            top = NLConvert.MetersToUserUnits(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);

            // Cloning keeps later changes to the caller's transformer out of this task's drawing.
            _transformer = transformer.Clone() as GCMapTransformer;

            _transformer.SetBuffer(transformer.GetBuffer());

            // The arguments are passed in left, bottom, top, right order, matching ResetView's
            // parameters.
            _transformer.ResetView(_deviceRect, left, bottom, top, right);

            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                task.SetTransformer(_transformer);
            }
        }

        /// <summary>
        /// Sets up the view the same way as SetTransformer, stores the command task for later
        /// repaints, and restarts drawing. A transformer that is not a GCMapTransformer is replaced
        /// by a new default one, which then gets the caller's buffer and view.
        /// </summary>
        public void StartDraw(IGCMapTransformer transformer, GCMapDrawCommandTask commandTask)
        {
            Cancel();

            GCMapTransformer transformerImpl = transformer as GCMapTransformer;

            double left, bottom, right, top;

            transformer.GetViewRect(out left, out bottom, out right, out top);

            left = NLConvert.MetersToUserUnits(left, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            bottom = NLConvert.MetersToUserUnits(bottom, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            right = NLConvert.MetersToUserUnits(right, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);
            top = NLConvert.MetersToUserUnits(top, (SurveyUnits)OpenWOWorkflowArgs.SurveyUnit.IntValue);

            if (transformerImpl != null)
                _transformer = transformerImpl.Clone() as GCMapTransformer;
            else
                _transformer = new GCMapTransformer();

            _transformer.SetBuffer(transformer.GetBuffer());

            _transformer.ResetView(_deviceRect, left, bottom, top, right);

            _drawCommandTask = commandTask;

            foreach (MapDxfBackgroundDrawTask task in m_DxfTasks)
            {
                task.SetTransformer(_transformer);
            }

            // Start still returns early if the bitmap has no device context or no tasks are
            // loaded.
            if (_bitmapBuffer == null)
                _bitmapBuffer = new NativeBackgroundBitmap();
            this.Start();
        }
#endregion
	}
}
