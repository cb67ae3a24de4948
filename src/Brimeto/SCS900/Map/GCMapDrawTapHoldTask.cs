using System;

using Brimeto.Notelib;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.BlueBerryTask;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.SCS900.Map
{
    public class GCMapDrawTapHoldTask : BlueBerryLoopTask
    {
        /// <summary>
        /// The point on GCMap control where operator tapped and held the stylus.
        /// </summary>
        public Point _tappedPoint = new Point();

        /// <summary>
        /// The GCMapDrawCommandTask instance of this GCMapDrawTapHoldTask.
        /// </summary>
        public GCMapDrawCommandTask _commandTask;

        /// <summary>
        /// The draw operator of this GCMapDrawTapHoldTask.
        /// </summary>
        protected GCMapTapHoldCircleDrawOperations _drawOperator;

        /// <summary>
        /// The maximum radius of circle shown when operator tapped and held the stylus.
        /// </summary>
        public int _maxCircleRadius = 25;

        /// <summary>
        /// The colors of circle show when tapped and held.
        /// </summary>
        public int m_tapAndHoldColors;

        /// <summary>
        /// The action to perform when receiving the tap and hold notification.
        /// </summary>
        public Action<NLLocation> m_action;

        /// <summary>
        /// The current radius of circle.
        /// </summary>
        public int _currentCircleRadius = 1;

        /// <summary>
        /// The last time to update circle's radius.
        /// </summary>
        protected int m_iLastTick;

        /// <summary>
        /// The flag of whether it is in activating mode.
        /// </summary>
        protected bool m_bActivating;

        /// <summary>
        /// The constructor of this instance.
        /// </summary>
        public GCMapDrawTapHoldTask()
        {
            _drawOperator = new GCMapTapHoldCircleDrawOperations(this);
        }

        /// <summary>
        /// To execute on this task is stopped.
        /// </summary>
        public override void OnStopped()
        {
            base.OnStopped();

            this._commandTask.GraphicDrawer.RemoveDrawingOperations(this._drawOperator);
            this._commandTask.ResetRefreshInterval();
            if (null != this._commandTask._transformer)
            {
                // The maximum radius is used so that the largest circle ever drawn is erased,
                // whatever size it had reached.
                Rectangle invalidRect = new Rectangle(this._tappedPoint.X
                                                     - this._commandTask._transformer.GetBufferDeviceX()
                                                     - this._maxCircleRadius,
                                                     this._tappedPoint.Y
                                                     - this._commandTask._transformer.GetBufferDeviceY()
                                                     - this._maxCircleRadius,
                                                     2 * this._maxCircleRadius,
                                                     2 * this._maxCircleRadius);
                invalidRect.Inflate(6, 6);
                _commandTask.AddUpdateRectangle(invalidRect);
            }
            this._commandTask.Start();
            // The action runs only when the hold reaches full size; a hold cancelled before the
            // loop reports completion does not trigger it.
            if (IsFinished && null != m_action && null != this._commandTask._transformer)
            {
                Point pt = new Point(_tappedPoint.X, _tappedPoint.Y);
                NLLocation loc;

                this._commandTask._transformer.DeviceToWorld(pt, out loc);
                m_action(loc);
            }
            // Cleared so a later stop cannot run the same action again.
            m_action = null;
        }

        /// <summary>
        /// To execute on this task is starting.
        /// </summary>
        public override void OnStarting()
        {
            // These values replace the field initializers on every start, so each hold animates
            // from radius 30 toward 60 at full color.
            _maxCircleRadius = 60;
            _currentCircleRadius = 30;
            m_iLastTick = Environment.TickCount;
            m_tapAndHoldColors = 255;
            m_bActivating = true;
            _commandTask.GraphicDrawer.AddDrawingOperations(_drawOperator);
            // A faster refresh drives the animation; it is reset when the circle completes or the
            // task stops.
            _commandTask._refreshInterval = 50;
        }

        /// <summary>
        /// To execute the loop operation.
        /// </summary>
        /// <returns>
        /// True, if the task loop completely, otherwise false.
        /// </returns>
        public override bool ExecuteLoop()
        {
            if (_currentCircleRadius >= _maxCircleRadius)
            {
                _commandTask.ResetRefreshInterval();
                return true;
            }
            // Environment.TickCount wraps around, so a negative elapsed time is treated as a
            // passed interval instead of a long wait.
            int iTime = Environment.TickCount - this.m_iLastTick;

            if (this.m_bActivating)
            {
                if (iTime > 200 || iTime < 0)
                {
                    // A zero tick marks the first pass after the 200 ms hold delay: that pass
                    // draws the circle at its starting radius without growing it.
                    this.m_iLastTick = 0;
                    this.m_bActivating = false;
                }
                else
                    return false;
            }
            // After the delay, the circle grows at most once per 30 ms.
            if ((this.m_iLastTick != 0) && (iTime >= 0) && (iTime <= 30))
                return false;
            else if (this.m_iLastTick != 0)
            {
                // With a maximum of 60 this adds 7 per step (integer division): 30, 37, 44, 51,
                // 58, then 65, which ends the loop on the next pass.
                _currentCircleRadius += _maxCircleRadius / 8;

                // Five steps take the color from 255 to 0 (204, 153, 102, 51, 0), in step with the
                // radius growth; the clamp keeps it from going negative.
                m_tapAndHoldColors -= 51;
                if (m_tapAndHoldColors < 0)
                    m_tapAndHoldColors = 0;
            }

            // The tapped point is in device coordinates, so the buffer offset is subtracted to
            // give buffer coordinates, with a 6 pixel margin on each side.
            Rectangle invalidRect = new Rectangle(_tappedPoint.X - _commandTask._transformer.GetBufferDeviceX() - _currentCircleRadius,
               _tappedPoint.Y - _commandTask._transformer.GetBufferDeviceY() - _currentCircleRadius,
               2 * _currentCircleRadius, 2 * _currentCircleRadius);

            invalidRect.Inflate(6, 6);
            _commandTask.AddUpdateRectangle(invalidRect);

            _commandTask.Start();
            m_iLastTick = Environment.TickCount;


            return false;
        }
    }
}
