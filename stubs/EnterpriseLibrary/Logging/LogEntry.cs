// Stand-in for Enterprise Library's Logging (not served by any registry here): one log entry.
// Only the members MiniScada calls, and what the stand-in's writer formats.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// A message with the data that goes with it into the log.
    /// </summary>
    [Serializable]
    public class LogEntry
    {
        public LogEntry()
        {
            Categories = new List<string>();
            ExtendedProperties = new Dictionary<string, object>();
            TimeStamp = DateTime.UtcNow;
        }

        public LogEntry(object message, ICollection<string> categories, int priority, int eventId, TraceEventType severity, string title, IDictionary<string, object> properties)
            : this()
        {
            Message = message == null ? null : message.ToString();
            Categories = categories ?? new List<string>();
            Priority = priority;
            EventId = eventId;
            Severity = severity;
            Title = title;
            ExtendedProperties = properties ?? new Dictionary<string, object>();
        }

        public string Message { get; set; }

        public ICollection<string> Categories { get; set; }

        public int Priority { get; set; }

        public int EventId { get; set; }

        public TraceEventType Severity { get; set; }

        public string Title { get; set; }

        public DateTime TimeStamp { get; set; }

        public IDictionary<string, object> ExtendedProperties { get; set; }
    }
}
