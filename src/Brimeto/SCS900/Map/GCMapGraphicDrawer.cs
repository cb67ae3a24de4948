/*
 * Collects drawing operations and replays them onto a GDI+ Graphics built over a device context.
 * Callers set the device context and transformer, then call SetupDrawing to create the Graphics.
 * Draw passes this drawer to each operation in insertion order, and FinishDrawing disposes the
 * Graphics and clears the handle. Temporary operations are stored in both lists, so they draw
 * together with the permanent ones but can be removed as a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.SCS900.Framework.Map;

namespace Brimeto.SCS900.Map
{
    #region Internal Classes (required for this file)
        #region GCMapGraphicDrawer
            public class GCMapGraphicDrawer: IGCMapGraphicDrawer
            {
                protected IntPtr _deviceContextHDC;
                protected IGCMapTransformer _transformer;
                protected List<IGCMapGraphicDrawOperations> _drawOperations;
                /// <summary>
                /// Operations added as temporary; each entry here is also held in _drawOperations
                /// until it is removed.
                /// </summary>
                protected List<IGCMapGraphicDrawOperations> _drawTempOperations;
                protected System.Drawing.Rectangle _rect;
                protected System.Drawing.Graphics _g;

                public GCMapGraphicDrawer()
                {
                    _drawOperations = new List<IGCMapGraphicDrawOperations>();
                    _drawTempOperations = new List<IGCMapGraphicDrawOperations>();
                }

                /// <summary>
                /// Yields the non-null input handlers of the operations in drawing order; the query
                /// runs again on every enumeration, so it reflects later additions and removals.
                /// </summary>
                public IEnumerable<IGCMapInputHandler> InputHandlers
                {
                    get
                    {
                        return from operations in _drawOperations
                               select operations.InputHandler into inputHandler
                               where inputHandler != null
                               select inputHandler;
                    }
                }
                #region IGCMapGraphicDrawer
                /// <summary>
                /// This drawer never applies an offset, so both offsets are always zero.
                /// </summary>
                public int GetOffsetX()
                {
                    return 0;
                }

                public int GetOffsetY()
                {
                    return 0;
                }
                #endregion

                public virtual void SetDeviceContext(IntPtr deviceContextHDC)
                {
                    _deviceContextHDC = deviceContextHDC;
                }

                public virtual void SetTransformer(IGCMapTransformer transformer, int width, int height)
                {
                    _transformer = transformer;
                    
                    // The surface rectangle always starts at 0,0; only its size comes from the
                    // arguments.
                    _rect = new System.Drawing.Rectangle
                    {
                        X = 0,
                        Y = 0,
                        Width = width,
                        Height = height
                    };
                }

                /// <summary>
                /// Needs a valid handle from SetDeviceContext; the Graphics lives until
                /// FinishDrawing, so each SetupDrawing should be paired with one FinishDrawing.
                /// </summary>
                public virtual void SetupDrawing()
                {
                    // Build a GDI object
                    _g = System.Drawing.Graphics.FromHdc(_deviceContextHDC);
                }

                public virtual void Draw()
                {
                    // Each operation receives this drawer and can reach the Graphics, transformer
                    // and surface size through it; the Graphics is null unless SetupDrawing has
                    // run.
                    foreach (IGCMapGraphicDrawOperations operation in _drawOperations) {
                        operation.Draw(this);
                    }
                }

                public virtual void FinishDrawing()
                {
                    if (_g != null) {
                        _g.Dispose();
                    }

                    // Because the handle is cleared, SetDeviceContext must be called again before
                    // the next SetupDrawing.
                    _deviceContextHDC = IntPtr.Zero;
                    _g = null;
                }

                /// <summary>
                /// Temporary operations count as well, since they are also held in _drawOperations.
                /// </summary>
                public bool IsEmpty()
                {
                    return _drawOperations.Count == 0;
                }

                public System.Drawing.Graphics GetDrawingSurface()
                {
                    return _g;
                }

                public IGCMapTransformer GetTransformer()
                {
                    return _transformer;
                }

                public System.Drawing.Rectangle GetDrawingSurfaceSize()
                {
                    return _rect;
                }


                public void AddDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
                {
                    // Duplicates are not checked; an operation added twice is drawn twice.
                    _drawOperations.Add(drawOperations);
                }

                public void AddTemporaryDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
                {
                    _drawOperations.Add(drawOperations);
                    _drawTempOperations.Add(drawOperations);
                }

                public void RemoveDrawingOperations(IGCMapGraphicDrawOperations drawOperations)
                {
                    // List.Remove drops only the first occurrence from each list; for a
                    // non-temporary operation the second call changes nothing.
                    _drawOperations.Remove(drawOperations);
                    _drawTempOperations.Remove(drawOperations);
                }

                public void RemoveTemporaryDrawingOperations()
                {
                    // Matches by reference, and removes every copy of a temporary operation from
                    // the main list, including copies added through AddDrawingOperations.
                    _drawOperations.RemoveAll(e => _drawTempOperations.Exists(c => c == e));
                    _drawTempOperations.Clear();
                }
            }
        #endregion
    #endregion
}
