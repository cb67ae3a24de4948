using System;
using Brimeto.SCS900.Framework;
using Brimeto.SCS900.Framework.Application;

namespace Brimeto.SCS900.Data.DataManagement
{
    /// <summary>
    /// The program's documents: the application (set by the program when it starts) and the
    /// logger of the map's tasks.
    /// </summary>
    public class GCDocumentManager
    {
        private static readonly GCDocumentManager s_instance = new GCDocumentManager();

        private readonly IApplicationLogger m_taskLogger = new ConsoleLogger();

        public static GCDocumentManager Instance
        {
            get { return s_instance; }
        }

        /// <summary>False: this is not that build.</summary>
        public bool IsBNABuild
        {
            get { return false; }
        }

        public IApplication Application { get; set; }

        /// <summary>The IApplicationLogger of the tasks; it writes to the console.</summary>
        public object TaskLogger
        {
            get { return m_taskLogger; }
        }

        private class ConsoleLogger : IApplicationLogger
        {
            public void Log(LoggingLevels level, string message)
            {
                Console.WriteLine("{0}: {1}", level, message);
            }

            public void Log(LoggingLevels level, string message, Exception ex)
            {
                Console.WriteLine("{0}: {1}: {2}", level, message, ex);
            }
        }
    }
}
