namespace Cynevex.Framework.Core.Types
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using EntLog = Microsoft.Practices.EnterpriseLibrary.Logging.LogEntry;

    #endregion Using Directives

    /// <summary>
    /// Extends the Enterprise Library log entry with the caller's type, method and assembly, a
    /// return value, a call stack and the exception text. All of these are plain strings, which
    /// keeps the entry serializable.
    /// </summary>
    [Serializable]
    public class LogEntry : EntLog
    {
        #region Constants and Fields

        private string _typeName;
        private string _methodName;
        private string _assemblyName;
        private string _returnValue;
        private string _callStack;
        private string _exception;

        #endregion Constants and Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the LogEntry class.
        /// </summary>
        public LogEntry() 
        {
            // default value
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the LogEntry class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="category">
        /// The category.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="severity">
        /// The severity.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="properties">
        /// The properties.
        /// </param>
        /// <param name="typeName">
        /// The type name.
        /// </param>
        /// <param name="methodName">
        /// The method name.
        /// </param>
        public LogEntry(
            object message, 
            string category, 
            int priority, 
            int eventId, 
            TraceEventType severity, 
            string title, 
            IDictionary<string, object> properties, 
            string typeName, 
            string methodName) :
                this(message, BuildCategoriesCollection(category), priority, eventId, severity, title, properties, typeName, methodName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LogEntry class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="categories">
        /// The categories.
        /// </param>
        /// <param name="priority">
        /// The priority.
        /// </param>
        /// <param name="eventId">
        /// The event id.
        /// </param>
        /// <param name="severity">
        /// The severity.
        /// </param>
        /// <param name="title">
        /// The title.
        /// </param>
        /// <param name="properties">
        /// The properties.
        /// </param>
        /// <param name="typeName">
        /// The type name.
        /// </param>
        /// <param name="methodName">
        /// The method name.
        /// </param>
        public LogEntry(
            object message, 
            ICollection<string> categories, 
            int priority, 
            int eventId, 
           TraceEventType severity,              
            string title, 
            IDictionary<string, object> properties, 
            string typeName, 
            string methodName) :
                base(message, categories, priority, eventId, severity, title, properties)
        {
            // Only the type and method names are set here. AssemblyName, ReturnValue, CallStack
            // and Exception stay null until a caller assigns them. TimeStamp is then set to local
            // time (DateTime.Now) after the base constructor has run.
            _typeName = typeName;
            _methodName = methodName;

            // default value
            TimeStamp = DateTime.Now;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets or sets TypeName.
        /// </summary>
        public string TypeName
        {
            get
            {
                return _typeName;
            }

            set
            {
                _typeName = value;
            }
        }

        /// <summary>
        /// Gets or sets MethodName.
        /// </summary>
        public string MethodName
        {
            get
            {
                return _methodName;
            }

            set
            {
                _methodName = value;
            }
        }

        /// <summary>
        /// Gets or sets AssemblyName.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                return _assemblyName;
            }

            set
            {
                _assemblyName = value;
            }
        }

        /// <summary>
        /// Gets or sets ReturnValue.
        /// </summary>
        public string ReturnValue
        {
            get
            {
                return _returnValue;
            }

            set
            {
                _returnValue = value;
            }
        }

        /// <summary>
        /// Gets or sets CallStack.
        /// </summary>
        public string CallStack
        {
            // The logging extensions fill this from Exception.StackTrace or
            // Environment.StackTrace, but only when asked for a call stack; otherwise it stays
            // null.
            get
            {
                return _callStack;
            }

            set
            {
                _callStack = value;
            }
        }

        /// <summary>
        /// Gets or sets Exception.
        /// </summary>
        public string Exception
        {
            // Holds exception text (the logging extensions store exception.ToString() here), not
            // the exception object itself.
            get
            {
                return _exception;
            }

            set
            {
                _exception = value;
            }
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Runs inside the constructor chain, before the base constructor, and turns one category
        /// into a one-element collection. Null and empty both throw ArgumentNullException, so this
        /// constructor never produces an entry with a blank category.
        /// </summary>
        private static ICollection<string> BuildCategoriesCollection(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException("category");
            }

            return new[] { category };
        }

        #endregion Methods
    }
}
