// Stand-in for Enterprise Library's Logging (not served by any registry here): the static
// entry point that hands each entry to the process's log writer.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    using System;

    /// <summary>
    /// Writes log entries through the log writer that the application sets.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static LogWriter _writer;
        private static bool _writerSet;

        /// <summary>
        /// Sets the writer that every later Write uses.
        /// </summary>
        public static void SetLogWriter(LogWriter logWriter, bool throwIfSet)
        {
            lock (_lock)
            {
                if (_writerSet && throwIfSet)
                {
                    throw new InvalidOperationException("The log writer is already set.");
                }

                _writer = logWriter;
                _writerSet = true;
            }
        }

        /// <summary>
        /// Writes the entry. Before a writer is set, one is built from the application's
        /// configuration.
        /// </summary>
        public static void Write(LogEntry log)
        {
            LogWriter writer;
            lock (_lock)
            {
                writer = _writer ?? (_writer = new LogWriterFactory().Create());
            }

            writer.Write(log);
        }
    }
}
