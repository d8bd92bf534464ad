using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Cynevex.Framework.DataAccess.Entity
{
    /// <summary>
    /// Provides methods for mapping a set of parameters to a database command object.
    /// </summary>
    public abstract class DefaultParameterMapper : IParameterMapper
    {
        #region Static Members

        /// <summary>
        /// The name of the parameter for the session user ID.
        /// </summary>
        private const string _SessionUserIDParameterName = "SessionUserId";

        /// <summary>
        /// The name of the parameter for the activity log ID.
        /// </summary>
        private const string _ActivityLogIdParameterName = "ActivityLogId";

        #endregion

        #region Member Data

        /// <summary>
        /// A list of properties located in a class that should not be mapped into a parameter collection.
        /// </summary>
        private List<string> _doNotMapList;

        #endregion

        #region Methods

        /// <summary>
        /// When implemented in a derived class, creates a parameter for a command object.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        protected abstract void CreateCommandParameter(DbCommand command, Type type, string name, object value);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultParameterMapper"/> class.
        /// </summary>
        protected DefaultParameterMapper()
        {
            // Names are compared by property name only, so excluding a property excludes every
            // property with that name on any parameter object.
            _doNotMapList = new List<string>();
        }
        #endregion
        #region DoNotMap
        /// <summary>
        /// Tags the specified property as not to use in the parameters.
        /// </summary>
        /// <param name="property">The property.</param>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Only properties can be specified as unmappable.")]
        public void DoNotMap(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // Duplicates are allowed and harmless, since the list is only checked with Contains.
            _doNotMapList.Add(property.Name);
        }
        #endregion

        #region Assign Parameters
        /// <summary>
        /// Assigns the parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameterValue">The parameter value.</param>
        private void AssignParameters(DbCommand command, object parameterValue)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (parameterValue == null)
            {
                return;
            }

            // Only public properties are read; every one not excluded becomes a parameter named
            // exactly like the property, so names must match the procedure's parameters.
            PropertyInfo[] properties = parameterValue.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                string name = property.Name;

                // Determine if we should map this item.
                if (_doNotMapList.Contains(name))
                {
                    // Skip it.
                    continue;
                }

                // Each getter runs here, so a property that throws will abort building the whole
                // command.
                object value = property.GetValue(parameterValue, null);
                // The declared property type, not the runtime value type, picks the SQL type, so a
                // null list still maps as a table parameter.
                CreateCommandParameter(command, property.PropertyType, name, value);
            }
        }

        /// <summary>
        /// This is how the parameters are assigned to a command object.
        /// </summary>
        /// <param name="command">The command object.</param>
        /// <param name="parameterValues">The parameter values.</param>
        public void AssignParameters(DbCommand command, object[] parameterValues)
        {
            // The first two positions are fixed: session user ID, then activity log ID or null;
            // anything else throws below.
            if (parameterValues == null)
            {
                throw new ArgumentNullException("parameterValues");
            }

            // A common framework for how these parameters come through from the data layer host is now established.
            // The first value is the session user ID.
            // The second value is the activity log.
            // The activity log is optional, because not all operations are intiated through a form.

            if (parameterValues.Length >= 2 && 
                parameterValues[0] is Guid &&
                (parameterValues[1] == null || parameterValues[1] is Guid))
            {
                // Map the session user ID.
                CreateCommandParameter(command, typeof(Guid), _SessionUserIDParameterName, (Guid)parameterValues[0]);

                // Map the activity log ID.
                CreateCommandParameter(command, typeof(Guid), _ActivityLogIdParameterName, parameterValues[1] == null 
                    ? null as Guid? : (Guid)parameterValues[1]);
            }
            else
            {
                // Thrown before any extra objects are mapped, though the two audit parameters may
                // not be added when the check fails.
                throw new ArgumentException("The parameter values must contain the session user ID as the first value and the activity log ID as the second value.", 
                    "parameterValues");
            }

            // OK - if there are more than 2 parameters, map the rest.
            for (int i = 2, l = parameterValues.Length; i < l; ++i)
            {
                // Map it.
                AssignParameters(command, parameterValues[i]);
            }
        }
        #endregion
    }
}
