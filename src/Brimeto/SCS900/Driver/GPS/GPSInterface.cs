using System;

namespace Brimeto.SCS900.Driver.GPS
{
    public class GPSInterface
    {
        public static GPSInterface TheReceivers { get { throw new NotImplementedException(); } } // GEN
        public bool DoesReceiverSupportElectronicBubble()
        {
            throw new NotImplementedException(); // GEN
        }
        public TiltState TiltState { get { throw new NotImplementedException(); } } // GEN
    }
}
