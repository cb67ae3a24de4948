/*
 * Draws the feedback for a tap-and-hold on the map. It draws a ring around the tapped point, with
 * its radius and colour read from the tap-hold task, plus a small fixed-size circle at its centre.
 * It then records that a draw has happened.
 */
using System;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.UI;
using System.Drawing;

namespace Brimeto.SCS900.Map
{
    public class GCMapTapHoldCircleDrawOperations : IGCMapGraphicDrawOperations
    {
        protected GCMapDrawTapHoldTask m_task;

        /// <summary>
        /// Becomes true only after a complete Draw call.
        /// </summary>
        private Boolean _wasDrawn;
        public Boolean WasDrawn
        {
          get { return _wasDrawn; }
          private set { _wasDrawn = value; }
        }
        public GCMapTapHoldCircleDrawOperations(GCMapDrawTapHoldTask task)
        {
            m_task = task;
            WasDrawn = false;
        }

        public void Dispose()
        {
        }

        public void Draw(IGCMapGraphicDrawer drawer)
        {
            // The pen is 8 px wide, or 4 px on CE devices.
            int penWidth = 8;
            if (MainMapClass.theGUISettings.IsOnCEDevice())
                penWidth = 4;

            // The task's colour value is used for both red and blue, with green fixed at 255, so
            // it must lie in 0–255 or FromArgb throws. The pen is disposed within this call, so
            // Dispose has nothing to release.
            Pen circleFillPen = new Pen(Color.FromArgb(m_task.m_tapAndHoldColors, 255, m_task.m_tapAndHoldColors), penWidth);

            // outer circle
            drawer.GetDrawingSurface().DrawEllipse(circleFillPen,
                (float)m_task._tappedPoint.X - m_task._currentCircleRadius,
                (float)m_task._tappedPoint.Y - m_task._currentCircleRadius,
                (float)(2*m_task._currentCircleRadius),
                (float)(2*m_task._currentCircleRadius));

            // inner circle
            drawer.GetDrawingSurface().DrawEllipse(circleFillPen,
                (float)m_task._tappedPoint.X - 2, (float)m_task._tappedPoint.Y - 2, 4, 4);

            circleFillPen.Dispose();
            WasDrawn = true;
        }

        public IGCMapInputHandler InputHandler
        {
            get { return null; }
        }
    }
}
