using System;
using Cynevex.Framework.Core.Utilities.Logging;
using System.Diagnostics;

namespace Dorrevia.MiniScada.Utilities.Logging
{
  /// <summary>
  /// A logger indicates representation of a diagnostic logging.
  /// </summary>
  public static class Logger
  {
    /// <summary>
    /// Logs the specified exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    public static void ToLog(this Exception exception)
    {
      if (exception == null) throw new ArgumentNullException("exception");

      Cynevex.Framework.Core.Utilities.Logging.Extensions.ToLog(exception);
    }

    /// <summary>
    /// Logs the specified text message
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="message">The message to write.</param>
    public static void ToLog(this Exception exception, string message)
    {
      if (exception == null) throw new ArgumentNullException("exception");

      // Without an explicit type the message is logged as an error.
      Cynevex.Framework.Core.Utilities.Logging.Extensions.ToLog(exception, message, TraceEventType.Error);
    }

    /// <summary>
    /// Logs the specified exception and writes error message.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <param name="message">The message.</param>
    /// <param name="traceEventType">Type of the trace event.</param>
    public static void ToLog(this Exception exception, string message, TraceEventType traceEventType)
    {
      if (exception == null) throw new ArgumentNullException("exception");

      Cynevex.Framework.Core.Utilities.Logging.Extensions.ToLog(exception, message, traceEventType);
    }

    /// <summary>
    /// Writes the uncategorized message to log.
    /// </summary>
    /// <param name="value">The string value to write.</param>
    public static void ToLog(string value)
    {
      // Plain text messages are logged as information with no sender.
      value.ToLog(TraceEventType.Information, null);
    }

    /// <summary>
    /// Writes the string to log and identifies the sender
    /// </summary>
    /// <param name="value">The value to write.</param>
    /// <param name="sender">The sender.</param>
    public static void ToLog(string value, object sender)
    {
      // A message with a sender but no type is logged as an error, unlike the sender-less
      // overload.
      value.ToLog(TraceEventType.Error, sender);
    }

    /// <summary>
    /// Writes the string value in the log using the specified event type.
    /// </summary>
    /// <param name="value">The value to write.</param>
    /// <param name="sender">The sender.</param>
    /// <param name="eventType">Type of the trace event.</param>
    public static void ToLog(string value, object sender, TraceEventType eventType)
    {
      value.ToLog(eventType, sender);
    }
  }
}
