/*
 * Draws the configured CL image at a given elevation on the map, centred horizontally on that
 * point and sitting above it. The caller sets the two public fields before Draw runs.
 */
#region using

using System.Drawing;

using Brimeto.Notelib;

using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;

using Brimeto.SCS900.UI;
#endregion
namespace Brimeto.SCS900.Map
{
    public class MapDrawCenterLocationOperation : IGCMapGraphicDrawOperations
    {
        public double m_dCLElevation;
        public int m_iCLOffset;

        #region IGCMapGraphicDrawOperations 成员

        public void Draw(IGCMapGraphicDrawer drawer)
        {
            // A missing elevation means no marker is drawn.
            if (NLConstants.IsMissingValue(m_dCLElevation))
                return;

            Point point;
            // The world point uses 0 as its first coordinate and the elevation as its second, and
            // it is converted to device pixels.
            drawer.GetTransformer().WorldToDevice(new NLLocation(0, m_dCLElevation), out point);


            // 获得内存中已经准备好的位图
            NLSmartBitmap bitmap = MainMapClass.theGUISettings.GetCLImage();

            // Example: a device point of (200, 150) and a 32 x 24 image give a top-left corner of
            // (184, 126), so the image's bottom centre lands on the point. m_iCLOffset is then
            // added to Y.
            point.X = point.X - bitmap.Width / 2;
            point.Y = point.Y - bitmap.Height;

            // 将图像绘制到缓冲区
            // blit mem bitmap to specified position
            bitmap.Draw(drawer.GetDrawingSurface(), point.X, point.Y + m_iCLOffset);
        }

        /// <summary>
        /// No input handler is supplied, so this operation only draws.
        /// </summary>
        public IGCMapInputHandler InputHandler
        {
            get { return null; }
        }

        #endregion
    }
}
