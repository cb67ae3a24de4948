using System;

namespace Brimeto.SCS900.BlueBerryTask
{
    public class BlueBerryHint
    {
        public int Hint { get { throw new NotImplementedException(); } } // GEN
    }
}
