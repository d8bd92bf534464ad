namespace Cynevex.Framework.Core.Utilities.Logging
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;    

    using Cynevex.Framework.Core.Types;
    using Microsoft.Practices.EnterpriseLibrary.Logging;

    using EntLog = Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry;
    using LogEntry = Cynevex.Framework.Core.Types.LogEntry;

    #endregion Using Directives

    /// <summary>
    /// Extensions
    /// </summary>
    public static class Extensions
    {
        #region Public Methods

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="extendedProperties">
        /// The extended properties.
        /// </param>
        /// <param name="callStack">
        /// The call stack.
        /// </param>
        /// <param name="typeInfo">
        /// The type info.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown whenever parameter exception is null.
        /// </exception>
        public static LogEntry CreateLogEntry(
            this Exception exception, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType, 
            IDictionary<string, object> extendedProperties, 
            bool callStack, 
            bool typeInfo)
        {
            // Checked first because every branch below reads members of exception.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            LogEntry logEntry;
            if (typeInfo)
            {
                // Properties are passed as null and replaced by extendedProperties below.
                // TargetSite is null for an exception that was never thrown, and then type, method
                // and assembly fall back to empty strings.
                logEntry = new LogEntry(
                                    exception.Message, 
                                    categories, 
                                    priority, 
                                    eventId, 
                                    eventType, 
                                    title, 
                                    null, 
                                    exception.TargetSite != null ? exception.TargetSite.DeclaringType.FullName : string.Empty, 
                                    exception.TargetSite != null ? exception.TargetSite.Name : string.Empty);
                logEntry.AssemblyName = exception.TargetSite != null ? exception.TargetSite.DeclaringType.Assembly.FullName : string.Empty;
            }
            else
            {
                // Without typeInfo the type, method and assembly names are empty strings, never
                // null.
                logEntry = new LogEntry(
                                   exception.Message, 
                                   categories, 
                                   priority, 
                                   eventId, 
                                   eventType, 
                                   title, 
                                   null, 
                                   string.Empty, 
                                   string.Empty);
                logEntry.AssemblyName = string.Empty;
            }

            // The full ToString text is stored, including inner exceptions and the stack trace
            // when present.
            logEntry.Exception = exception.ToString();
            // Assigned after construction, and overrides the null properties passed to the
            // constructor.
            logEntry.ExtendedProperties = extendedProperties;
            if (callStack)
            {
                // This is the exception's own trace, which is null if it was never thrown. When
                // callStack is false, CallStack stays null.
                logEntry.CallStack = exception.StackTrace;
            }
 
            return logEntry;
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(
            this Exception exception, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType)
        {
            // Defaults: a new empty properties dictionary, call stack included, type information
            // left out.
            return CreateLogEntry(
                    exception, 
                    categories, 
                    eventId, 
                    priority, 
                    title, 
                    eventType, 
                    new Dictionary<string, object>(), 
                    true, 
                    false);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(
            this Exception exception, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType)
        {
            // Entries from this overload always carry the single category "General".
            return CreateLogEntry(
                    exception, 
                    new[] { "General" }, 
                    eventId, 
                    priority, 
                    title, 
                    eventType);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(this Exception exception, string title, TraceEventType eventType)
        {
            // Exception entries default to event id 500 and priority 1. Message entries default to
            // 100 and -1, so the two kinds differ.
            return CreateLogEntry(exception, 500, 1, title, eventType);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when null.
        /// </exception>
        public static LogEntry CreateLogEntry(this Exception exception)
        {
            // Needed here because exception.Message is read as the title before the deeper
            // overload's own null check runs.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // The exception message doubles as the title, and the event type is always Error.
            return CreateLogEntry(exception, exception.Message, TraceEventType.Error);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="extendedProperties">
        /// The extended properties.
        /// </param>
        /// <param name="callStack">
        /// The call stack.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="methodName">
        /// The method name.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(
            this string message, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType,
            IDictionary<string, object> extendedProperties, 
            bool callStack, 
            object sender, 
            string methodName)
        {
            LogEntry logEntry;
            // The sender's runtime type, not the declaring type of the calling method, supplies
            // the type and assembly names.
            if (sender != null)
            {
                logEntry = new LogEntry(
                                    message, 
                                    categories, 
                                    priority, 
                                    eventId, 
                                    eventType, 
                                    title, 
                                    null, 
                                    sender.GetType().FullName, 
                                    methodName);
                logEntry.AssemblyName = sender.GetType().Assembly.FullName;
            }
            else
            {
                // Without a sender the type name is the literal "Not Defined" and AssemblyName
                // stays null. The exception path uses empty strings instead.
                logEntry = new LogEntry(
                                   message, 
                                   categories, 
                                   priority, 
                                   eventId, 
                                   eventType, 
                                   title, 
                                   null, 
                                   "Not Defined", 
                                   methodName);
            }

            // Message entries never carry exception text.
            logEntry.Exception = null;
            logEntry.ExtendedProperties = extendedProperties;
            if (callStack)
            {
                // Environment.StackTrace is captured at this point, so the trace includes these
                // logging frames above the caller's.
                logEntry.CallStack = Environment.StackTrace;
            }

            return logEntry;
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(
            this string message, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType, 
            object sender)
        {
            // Defaults: a new empty properties dictionary, no call stack, and an empty method
            // name.
            return CreateLogEntry(
                                message, 
                                categories, 
                                eventId, 
                                priority, 
                                title, 
                                eventType, 
                                new Dictionary<string, object>(), 
                                false, 
                                sender, 
                                string.Empty);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(
            this string message, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType, 
            object sender)
        {
            // Entries from this overload always carry the single category "General".
            return CreateLogEntry(
                    message, 
                    new[] { "General" }, 
                    eventId, 
                    priority, 
                    title, 
                    eventType, 
                    sender);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        public static LogEntry CreateLogEntry(this string message, string title, TraceEventType eventType, object sender)
        {
            // Message entries default to event id 100 and priority -1.
            return CreateLogEntry(
                    message, 
                    100, 
                    -1, 
                    title, 
                    eventType, 
                    sender);
        }

        /// <summary>
        /// Creates a log entry.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <returns>
        /// The create log entry.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown when message is null.
        /// </exception>
        public static LogEntry CreateLogEntry(this string message, TraceEventType eventType, object sender)
        {
            // Checked here because the message is read below as the title. Null is not checked on
            // the longer overloads, where a null message is passed straight to the entry.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // ToString on a string returns the same string, so the title equals the message.
            return CreateLogEntry(message, message.ToString(), eventType, sender);
        }

        /// <summary>
        /// To logs the specified log entry.
        /// </summary>
        /// <param name="logEntry">The log entry.</param>
        public static void ToLog(this EntLog logEntry)
        {
            // Every ToLog overload ends here. The entry goes to Logger.Write and is routed by the
            // application's logging configuration; it is not kept afterwards.
            Logger.Write(logEntry);
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="extendedProperties">
        /// The extended properties.
        /// </param>
        /// <param name="callStack">
        /// The call stack.
        /// </param>
        /// <param name="typeInfo">
        /// The type info.
        /// </param>
        public static void ToLog(
            this Exception exception, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType, 
            IDictionary<string, object> extendedProperties, 
            bool callStack, 
            bool typeInfo)
        {
            // Same rules as the matching CreateLogEntry: a null exception throws before anything
            // is written.
            LogEntry logEntry = CreateLogEntry(
                                               exception, 
                                               categories, 
                                               eventId, 
                                               priority, 
                                               title, 
                                               eventType, 
                                               extendedProperties, 
                                               callStack, 
                                               typeInfo);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        public static void ToLog(
            this Exception exception, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title, 
            TraceEventType eventType)
        {
            // Uses the CreateLogEntry defaults: empty properties, call stack on, type information
            // off.
            LogEntry logEntry = CreateLogEntry(
                                                exception,
                                                categories,
                                                eventId,
                                                priority,
                                                title,
                                                eventType);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        public static void ToLog(
            this Exception exception,
            int eventId,
            int priority,
            string title,
            TraceEventType eventType)
        {
            // Category "General" is added by CreateLogEntry; eventId and priority pass through
            // unchanged.
            LogEntry logEntry = CreateLogEntry(
                                              exception,
                                              eventId,
                                              priority,
                                              title,
                                              eventType); 
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="exception">
        /// The exception.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        public static void ToLog(
            this Exception exception, 
            string title,
            TraceEventType eventType)
        {
            // Event id 500 and priority 1 come from CreateLogEntry.
            LogEntry logEntry = CreateLogEntry(
                                             exception,
                                             title,
                                             eventType);
            logEntry.ToLog();
        }

        /// <summary>
        /// To logs the specified exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public static void ToLog(this Exception exception)
        {
            // The message becomes the title and the event type is Error. A null exception throws
            // ArgumentNullException.
            LogEntry logEntry = CreateLogEntry(exception);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="extendedProperties">
        /// The extended properties.
        /// </param>
        /// <param name="callStack">
        /// The call stack.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="methodName">
        /// The method name.
        /// </param>
        public static void ToLog(
            this string message, 
            ICollection<string> categories, 
            int eventId, 
            int priority, 
            string title,
            TraceEventType eventType,
            IDictionary<string, object> extendedProperties, 
            bool callStack, 
            object sender, 
            string methodName)
        {
            // A null sender gives the type name "Not Defined". The call stack is taken only when
            // callStack is true.
            LogEntry logEntry = CreateLogEntry(
                                                message,
                                                categories,
                                                eventId,
                                                priority,
                                                title,
                                                eventType,
                                                extendedProperties,
                                                callStack,
                                                sender,
                                                methodName);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        public static void ToLog(
            this string message, 
            ICollection<string> categories, 
            int eventId,
            int priority, 
            string title, 
            TraceEventType eventType, 
            object sender)
        {
            // Empty properties, no call stack and an empty method name come from CreateLogEntry.
            LogEntry logEntry = CreateLogEntry(
                                               message,
                                               categories,
                                               eventId,
                                               priority,
                                               title,
                                               eventType,
                                               sender);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        public static void ToLog(
            this string message, 
            int eventId, 
            int priority,
            string title, 
            TraceEventType eventType, 
            object sender)
        {
            // Category "General" is added by CreateLogEntry.
            LogEntry logEntry = CreateLogEntry(
                                                message,
                                                eventId,
                                                priority,
                                                title,
                                                eventType,
                                                sender);
            logEntry.ToLog();
        }

        /// <summary>
        /// To Logs
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="sender">
        /// The sender.
        /// </param>
        public static void ToLog(this string message, string title, TraceEventType eventType, object sender)
        {
            // Event id 100 and priority -1 come from CreateLogEntry.
            LogEntry logEntry = CreateLogEntry(
                                                message,
                                                title,
                                                eventType,
                                                sender);
            logEntry.ToLog();
        }

        /// <summary>
        /// To logs the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="sender">The sender.</param>
        public static void ToLog(this string message, TraceEventType eventType, object sender)
        {
            // The message is also used as the title, and a null message throws.
            LogEntry logEntry = CreateLogEntry(message, eventType, sender);
            logEntry.ToLog();
        }

        #endregion Public Methods
    }
}
