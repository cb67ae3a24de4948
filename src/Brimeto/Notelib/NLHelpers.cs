using System;

namespace Brimeto.Notelib
{
    public static class NLHelpers
    {
        /// <summary>Milliseconds since the system started, wrapping like GetTickCount.</summary>
        public static uint SafeGetTickCount()
        {
            return unchecked((uint)Environment.TickCount);
        }
    }
}
