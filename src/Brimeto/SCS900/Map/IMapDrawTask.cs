/*
 * Defines a cancellable map-drawing task: it receives a control and buffer sizes, starts drawing
 * from a transformer and command task, can report whether it is short and uninterruptable, and
 * copies output to a native background bitmap.
 */
using System;
using Brimeto.SCS900.UI;
using SCS900MapUnmanaged;

namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Task that draws the map.
    /// </summary>
    public interface IMapDrawTask : IDisposable, Brimeto.SCS900.BlueBerryTask.IBlueBerryTask, Brimeto.SCS900.BlueBerryTask.IBlueBerryTaskWithCancelRequest
    {
        bool IsShortUninterruptableTask();

        void StartDraw(Brimeto.SCS900.Framework.Map.IGCMapTransformer transformer,
            GCMapDrawCommandTask commandTask);

        void OutputToDeviceContext(NativeBackgroundBitmap backgroundBitmap);

        void SetWindowControl(IGCUIControl mapControl,
            int width, int height, int iBufferX, int iBufferY);
    }
}
