/*
 * A contour drawing task that turns itself off when design contours are hidden, except when it was
 * built for a user-defined contour generator.
 */
using Brimeto.SCS900.BlueBerryTask;
using Brimeto.SCS900.Framework.Map;
using Brimeto.SCS900.Framework.WorkflowArgs;


namespace Brimeto.SCS900.Map
{
    /// <summary>
    /// Map DrawContour Task
    /// </summary>
    public class GCMapDrawContourTask : GCMapDrawTemporaryTask
    {
        #region private
        private bool m_bUserDefinedContourGen; //用户自定义等高线生成器

        #endregion

        #region protected

        protected override bool IsDisabled()
        {
            // Without a user-defined generator the task follows the ShowDesignContours option, and
            // it is disabled while that option is off. With a user-defined generator it is never
            // disabled.
            if (!m_bUserDefinedContourGen)
                return !MapOptionArgs.ShowDesignContours.BoolValue;

            return false;
        }

        #endregion

        public GCMapDrawContourTask(bool bUserDefinedContourGen)
        {
            m_bUserDefinedContourGen = bUserDefinedContourGen;
        }
    }
}
