using System;

namespace Brimeto.SCS900.Driver.Instrument
{
    public class InstrumentsInterface
    {
        public static InstrumentsInterface TheInstruments { get { throw new NotImplementedException(); } } // GEN
        public bool ConnectedToInstrument { get { throw new NotImplementedException(); } } // GEN
        public bool IsBrimetoSSeriesInstrument()
        {
            throw new NotImplementedException(); // GEN
        }
        public bool IsConnectionLost()
        {
            throw new NotImplementedException(); // GEN
        }
    }
}
