using System;

namespace Brimeto.SCS900.Framework
{
    /// <summary>
    /// Writes the program's log.
    /// </summary>
    public interface IApplicationLogger
    {
        void Log(LoggingLevels level, string message);
        void Log(LoggingLevels level, string message, Exception ex);
    }
}
