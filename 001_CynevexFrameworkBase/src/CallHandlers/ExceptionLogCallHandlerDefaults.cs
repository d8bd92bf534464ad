/*
 * Shared defaults for the exception-log handler and its configuration element: the constants serve
 * as ConfigurationProperty defaults, and Title is the same for every entry.
 */
using System.Diagnostics;

namespace Cynevex.Framework.Base.CallHandlers
{
    public static class ExceptionLogCallHandlerDefaults
    {
        public const int Order = 0;
        public const int EventId = 500;
        public const bool IncludeParameters = true;
        public const bool IncludeCallStack = true;
        public const int Priority = 1;
        public const TraceEventType Severity = TraceEventType.Error;

        public static readonly string Title = "Server log entry";
    }
}
