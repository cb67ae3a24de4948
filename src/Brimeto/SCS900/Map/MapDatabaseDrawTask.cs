/*
 * Draws a list of map objects into a GCMapDrawingBuffer on a task thread, taking them from either
 * a background database or a temporary database. Each Start overload cancels any run in progress,
 * records one source, and starts the base task. ThreadExecute snapshots that source's objects and
 * dispatches each object by its type to the buffer's drawer. OnStopped clears the references and
 * raises StopHandler. Unless m_bUninterruptible is set, pending messages are checked before each
 * object so that a stop or pause command can end or suspend the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    public class MapDatabaseDrawTask : BlueBerryThreadOnceTask
    {
        protected GCMapDrawingBuffer _drawingBuffer;
        protected IMapBackgroundDB _backgroundDB;
        protected IMapTemporaryDB _temporaryDB;
        /// <summary>
        /// Read only once, at the start of ThreadExecute, so entering detail mode during a run does
        /// not stop that run.
        /// </summary>
        protected bool m_bInDetailMode;

        /// <summary>
        /// Raised at the end of OnStopped, after the buffer and both databases have been cleared.
        /// </summary>
        public event Action StopHandler;

        /// <summary>
        /// Reset at the start of every run; its PeekMessage result decides whether task commands
        /// are read before an object is drawn.
        /// </summary>
        protected SCS900MapUnmanaged.NativePeekMessage m_PeekMessage = new SCS900MapUnmanaged.NativePeekMessage();

        public MapDatabaseDrawTask()
        {
        }

        public void EnterDetailMode()
        {
            m_bInDetailMode = true;
        }

        public void LeaveDetailMode()
        {
            m_bInDetailMode = false;
        }

        public bool IsInDetailMode() 
        {
            return m_bInDetailMode;
        }

        /// <summary>
        /// When true, the next run draws every object without checking messages; ThreadExecute sets
        /// it back to false only when it reaches the end of the loop, including after a break.
        /// </summary>
        public bool m_bUninterruptible = false;

        public void Start(GCMapDrawingBuffer buffer, IMapBackgroundDB backgroundDB)
        {
            // Cancelling first keeps a running pass from drawing with the old buffer or source
            // while the fields are being replaced.
            Cancel();
            _backgroundDB = backgroundDB;
            _drawingBuffer = buffer;
            // Each overload clears the other source, so ThreadExecute sees exactly one of them.
            _temporaryDB = null;

            base.Start();
        }

        public void Start(GCMapDrawingBuffer buffer, IMapTemporaryDB temporaryDB)
        {
            Cancel();
            _temporaryDB = temporaryDB;
            _drawingBuffer = buffer;
            _backgroundDB = null;

            base.Start();
        }

        /// <summary>
        /// The references are dropped before the handler runs, so a new Start from within
        /// StopHandler is not undone here.
        /// </summary>
        public override void OnStopped()
        {
            _drawingBuffer = null;
            _backgroundDB = null;
            _temporaryDB = null;

	        if (StopHandler != null)
            {
                StopHandler();
            }
        }

        protected override void ThreadExecute()
        {
            // Reset interruption timer *******************************************************************
            m_PeekMessage.Reset();

            // Nothing is drawn in detail mode
            if (IsInDetailMode()) {
                // Returning here skips the reset of m_bUninterruptible at the end, so that flag
                // carries over to the next run.
                return;
            }

            // Gather "map objects"
            List<IMapObject> mapObjects;

            if (_backgroundDB != null) {
                // ToList copies the enumeration, so the loop works on a fixed list whose count
                // cannot change while drawing.
                mapObjects = _backgroundDB.GetBackgroundObjects().ToList();
            }
            else if (_temporaryDB != null) {
                mapObjects = _temporaryDB.GetTempObjects().ToList();
            }
            else {
                // With no source (for example, after OnStopped has run), nothing is drawn and
                // m_bUninterruptible stays as it was.
                return;
            }

            int index = 0; 

            while (index < mapObjects.Count) {
                IMapObject mapObject = mapObjects[index];

                #region Check Interruption Handling
                // Check for interruption
                bool bWasStopped, bWasPaused;

                // The check runs before every object, including the first one.
                if (!m_bUninterruptible)
                {
                    if (m_PeekMessage.PeekMessage()) // Check commands on pending messages
                    {
                        // Commands are read only when PeekMessage reports pending messages, which
                        // avoids querying on every object.
                        this.ThreadGetCommands(out bWasStopped, out bWasPaused);

                        if (bWasStopped) //  Task-Stop
                        {
                            // Stopping skips the current object and all the rest; whatever was
                            // already drawn stays in the buffer.
                            break;
                        }

                        if (bWasPaused) {
                            // Blocks until the task is resumed or stopped; after a resume, the
                            // current object is still drawn.
                            this.ThreadWaitForResume(out bWasStopped);

                            if (bWasStopped) // Task-Stop
                            {
                                break;
                            }
                        }
                    }
                }
                #endregion
                
                #region Draw this object
                // Draw it
                if (mapObject.GetMapObjectType() == MapObjectType.CUSTOM)
                {
                    // An object whose type tag does not match its interface fails the cast and is
                    // skipped by the null check.
                    IMapCustomObject customObject = mapObject as IMapCustomObject;

                    if (customObject != null)
                    {
                        // Custom objects draw themselves directly with the drawer's Graphics,
                        // transformer and surface rectangle instead of going through a Draw method
                        // of the drawer.
                        customObject.Draw(_drawingBuffer.Drawer.GetDrawingSurface(), _drawingBuffer.Drawer.GetDrawingTransformer(), _drawingBuffer.Drawer.GetDrawingSurfaceSize());
                    }
                }

                // Each branch queries the type again; an object whose type matches none of these
                // branches is passed over without drawing.
                if (mapObject.GetMapObjectType() == MapObjectType.POINT)
                {
                    IMapPoint mapPoint = mapObject as IMapPoint;

                    if (mapPoint != null)
                    {
                        _drawingBuffer.Drawer.DrawMapPoint(mapPoint);                        
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.POLYLINE)
                {
                    IMapPolyLine mapLine = mapObject as IMapPolyLine;

                    if (mapLine != null)
                    {
                        _drawingBuffer.Drawer.DrawMapPolyLine(mapLine);
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.ARC)
                {
                    IMapArc mapArc = mapObject as IMapArc;

                    if (mapArc != null)
                    {
                        _drawingBuffer.Drawer.DrawMapArc(mapArc);
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.LINE)
                {
                    IMapLine line = mapObject as IMapLine;

                    if (line != null)
                    {
                        _drawingBuffer.Drawer.DrawMapLine(line);
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.TEXT)
                {
                    IMapText text = mapObject as IMapText;

                    if (text != null)
                    {
                        _drawingBuffer.Drawer.DrawMapText(text);
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.LINE_TEXT)
                {
                    IMapLineText lineText = mapObject as IMapLineText;

                    if (lineText != null)
                    {
                        _drawingBuffer.Drawer.DrawMapLineText(lineText);
                    }
                }

                if (mapObject.GetMapObjectType() == MapObjectType.INFINITE_LINE)
                {
                    IMapInfiniteLine infiniteLine = mapObject as IMapInfiniteLine;

                    if (infiniteLine != null) {
                        _drawingBuffer.Drawer.DrawMapInfiniteLine(infiniteLine);
                    }
                }

                #endregion

                // Next
                index ++;
            }

            // Uninterrupted
            m_bUninterruptible = false;
        }
    }
}
