// Stand-in for the tilt sensor state of the GNSS receiver driver: no receiver has an electronic
// bubble, so there is no calibration to expire.
namespace Brimeto.SCS900.Driver.GPS
{
    /// <summary>
    /// The state of the receiver's tilt sensor (electronic bubble).
    /// </summary>
    public class TiltState
    {
        private bool m_bCalibrationExpired;

        public bool IsEbubbleCalibrationExpired()
        {
            return m_bCalibrationExpired;
        }

        public void UpdateEbubleCalibrationFlag(bool value)
        {
            m_bCalibrationExpired = value;
        }
    }
}
