// Stand-in for Enterprise Library's Logging (not served by any registry here): formats each
// entry as text and writes it to the listeners that the configuration names for the entry's
// categories: a flat text file or System.Diagnostics.Trace.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;

    public class LogWriter
    {
        private static readonly object _fileLock = new object();
        private readonly LoggingSettings _settings;
        private readonly Dictionary<string, Action<string>> _listeners = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

        public LogWriter(LoggingSettings settings)
        {
            _settings = settings;
            foreach (var listener in settings.Listeners)
            {
                _listeners.Add(listener.Key, CreateListener(listener.Value));
            }
        }

        /// <summary>
        /// Writes the entry once to each listener of its categories; a category that the
        /// configuration does not list uses the default category's listeners.
        /// </summary>
        public void Write(LogEntry log)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            var names = new List<string>();
            var categories = log.Categories == null || log.Categories.Count == 0 ? new[] { _settings.DefaultCategory } : log.Categories.ToArray();
            foreach (var category in categories)
            {
                string[] listeners;
                if ((category != null && _settings.Categories.TryGetValue(category, out listeners))
                    || (_settings.DefaultCategory != null && _settings.Categories.TryGetValue(_settings.DefaultCategory, out listeners)))
                {
                    names.AddRange(listeners);
                }
            }

            var text = Format(log);
            foreach (var name in names.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                Action<string> listener;
                if (!_listeners.TryGetValue(name, out listener))
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Log listener '{0}' is not configured.", name));
                }

                listener(text);
            }
        }

        private static Action<string> CreateListener(ListenerData data)
        {
            if (string.Equals(data.Type, "Trace", StringComparison.OrdinalIgnoreCase))
            {
                return text => Trace.Write(text);
            }

            if (string.Equals(data.Type, "FlatFile", StringComparison.OrdinalIgnoreCase))
            {
                // A relative file name is taken from the application's base directory.
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.ExpandEnvironmentVariables(data.FileName));
                return text =>
                {
                    lock (_fileLock)
                    {
                        var directory = Path.GetDirectoryName(path);
                        if (!string.IsNullOrEmpty(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }

                        File.AppendAllText(path, text, Encoding.UTF8);
                    }
                };
            }

            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Log listener type '{0}' is unknown; use FlatFile or Trace.", data.Type));
        }

        /// <summary>
        /// One line per field, the public properties of a derived entry type and the extended
        /// properties included, closed by a separator line.
        /// </summary>
        private static string Format(LogEntry log)
        {
            var text = new StringBuilder();
            text.AppendLine("Timestamp: " + log.TimeStamp.ToString("o", CultureInfo.InvariantCulture));
            text.AppendLine("Severity: " + log.Severity);
            text.AppendLine("Category: " + string.Join(", ", (log.Categories ?? new string[0]).ToArray()));
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "Priority: {0}, EventId: {1}", log.Priority, log.EventId));
            text.AppendLine("Title: " + log.Title);
            text.AppendLine("Message: " + log.Message);
            foreach (var property in log.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.DeclaringType != typeof(LogEntry) && p.CanRead && p.GetIndexParameters().Length == 0))
            {
                text.AppendLine(property.Name + ": " + property.GetValue(log, null));
            }

            if (log.ExtendedProperties != null)
            {
                foreach (var property in log.ExtendedProperties)
                {
                    text.AppendLine(property.Key + " - " + property.Value);
                }
            }

            text.AppendLine("----------------------------------------");
            return text.ToString();
        }
    }
}
