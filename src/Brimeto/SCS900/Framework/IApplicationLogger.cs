using System;

namespace Brimeto.SCS900.Framework
{
    public interface IApplicationLogger
    {
        void Log(LoggingLevels level, string message);
        void Log(LoggingLevels level, string message, Exception ex);
    }
}
