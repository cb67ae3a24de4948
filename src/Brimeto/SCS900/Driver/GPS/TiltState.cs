using System;

namespace Brimeto.SCS900.Driver.GPS
{
    public class TiltState
    {
        public bool IsEbubbleCalibrationExpired()
        {
            throw new NotImplementedException(); // GEN
        }
        public void UpdateEbubleCalibrationFlag(bool value)
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
