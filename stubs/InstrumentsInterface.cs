// Stand-in for the total-station (instrument) driver: no instrument is connected.
namespace Brimeto.SCS900.Driver.Instrument
{
    /// <summary>
    /// The instruments: none is connected.
    /// </summary>
    public class InstrumentsInterface
    {
        private static readonly InstrumentsInterface s_instruments = new InstrumentsInterface();

        public static InstrumentsInterface TheInstruments
        {
            get { return s_instruments; }
        }

        public bool ConnectedToInstrument
        {
            get { return false; }
        }

        public bool IsBrimetoSSeriesInstrument()
        {
            return false;
        }

        public bool IsConnectionLost()
        {
            return false;
        }
    }
}
