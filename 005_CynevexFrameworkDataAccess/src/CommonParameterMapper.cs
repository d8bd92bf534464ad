using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Reflection;
using Cynevex.Framework.DataAccess.TableTypes;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.SqlServer.Server;

namespace Cynevex.Framework.DataAccess
{
    /// <remarks>
    /// This class will only support SQL server at the moment because the used interface and database library
    /// will seriously impact the strong types we use here and I so far not have a generic solution for this
    /// </remarks>
    public class CommonParameterMapper<T> : IParameterMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommonParameterMapper&lt;T&gt;" /> class.
        /// </summary>
        public CommonParameterMapper()
        {
            // Both lists start empty, so with no configuration every readable property becomes a
            // parameter named exactly after the property.
            doNotMapList = new List<string>();
            parameterMappingList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Method used to specify a property that should not be mapped
        /// </summary>
        /// <typeparam name="TMember">Type of the entity in the selector</typeparam>
        /// <param name="propertySelector">Selectow indicating the property</param>
        /// <exception cref="ArgumentException">Throw when argument is not property expression</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This code is based on Enterprise Library and we will not change it")]
        public void DoNotMap<TMember>(Expression<Func<T, TMember>> propertySelector)
        {
            var propertyName = GetPropertyName(propertySelector);
            // Duplicates are allowed here, since the list is only checked with Contains.
            this.doNotMapList.Add(propertyName);
        }

        /// <summary>
        /// Method used to specify a property that should not be mapped
        /// </summary>
        /// <param name="property">Property that should not be mapped</param>
        /// <exception cref="ArgumentNullException">Thrown when param property is null</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Unfortunately it has to be PropertyInfo.")]
        public void DoNotMap(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.doNotMapList.Add(property.Name);
        }

        /// <summary>
        /// Method used to map a property to a parameter
        /// </summary>
        /// <typeparam name="TMember">Type of the entity in the selector</typeparam>
        /// <param name="propertySelector">Selectow indicating the property</param>
        /// <param name="parameter">Parameter the property should be mapped to</param>
        /// <remarks>
        /// This method adds the mapping to the hash table used for transformation
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This code is based on Enterprise Library and we will not change it")]
        public void MapToParameter<TMember>(Expression<Func<T, TMember>> propertySelector, string parameter)
        {
            var propertyName = GetPropertyName(propertySelector);
            // Dictionary.Add throws ArgumentException if the same property is mapped twice, so
            // each property can have only one target parameter name.
            parameterMappingList.Add(propertyName, parameter);
        }

        /// <summary>
        /// <para>Assigns parameter values from the <paramref name="parameterValues"/> array to the 
        ///       <paramref name="command"/>.</para>
        /// </summary>
        /// <param name="command">Command comtaining the parameters.</param>
        /// <param name="parameterValues">The parameter values to assign.</param>
        /// <exception cref="ArgumentNullException">Thrown when command is null</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily", Justification = "I know, I know... but I like it this way")]
        public void AssignParameters(DbCommand command, object[] parameterValues)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (parameterValues == null)
            {
                return;
            }

            if (parameterValues.Length == 0)
            {
                return;
            }

            // Every value in the array adds its own parameters to the same command, so two objects
            // that share a property name produce two parameters with the same name.
            foreach (var param in parameterValues)
            {
                if (param != null)
                {
                    // A dictionary is matched before the reflection path, so its keys become
                    // parameter names instead of the dictionary's own properties such as Count or
                    // Keys.
                    if (param is IDictionary<string, object>)
                    {
                        // we have a dictionary!
                        AssignDictionaryParameter(command, param as IDictionary<string, object>);
                    }
                    else
                    {
                        // get all properties
                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(param.GetType());

                        foreach (PropertyDescriptor prop in properties)
                        {
                            var name = prop.Name;

                            // check if we need to map the names
                            if (doNotMapList.Contains(name))
                            {
                                continue;
                            }

                            // Renaming happens after the skip check and changes only the parameter
                            // name; the value still comes from the original property.
                            if (this.parameterMappingList.ContainsKey(name))
                            {
                                // map to a different parameter
                                name = this.parameterMappingList[name];
                            }

                            object value = prop.GetValue(param);
                            // The declared property type is passed rather than the runtime type,
                            // so a string[] property whose value is null still gets the Structured
                            // type.
                            CreateCommandParameter(command, prop.PropertyType, name, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dictionary entries ignore the skip and rename lists; each key is used as the parameter
        /// name exactly as given.
        /// </summary>
        private static void AssignDictionaryParameter(DbCommand command, IDictionary<string, object> dictionary)
        {
            // we have to map a dictionary to parameters
            foreach (KeyValuePair<string, object> parameter in dictionary)
            {
                if (parameter.Value != null)
                {
                    // Only an exact Guid[] is wrapped here; any other value keeps its runtime type
                    // and is handled by CreateCommandParameter.
                    if (parameter.Value.GetType() == typeof(Guid[]))
                    {
                        CreateCommandParameter(command, typeof(UniqueIdentifierParameterCollection), parameter.Key, new UniqueIdentifierParameterCollection(parameter.Value as Guid[]));
                    }
                    else
                    {
                        CreateCommandParameter(command, parameter.Value.GetType(), parameter.Key, parameter.Value);
                    }
                }
                else
                {
                    // A null value gives no runtime type to inspect, so string is used as a
                    // neutral type that adds no special handling and leaves the value as DBNull.
                    CreateCommandParameter(command, typeof(string), parameter.Key, parameter.Value);
                }
            }
        }

        private static void CreateCommandParameter(DbCommand command, Type type, string name, object value)
        {
            // The parameter comes from the command's own provider factory; sqlParameter is null
            // for providers other than SQL Server, and then only the generic settings apply.
            var parameter = command.CreateParameter();
            var sqlParameter = parameter as SqlParameter;

            parameter.ParameterName = name;
            // A null value becomes DBNull.Value because ADO.NET does not send a C# null as a SQL
            // NULL.
            parameter.Value = value ?? DBNull.Value;

            // determine the type of the value
            // and convert it to async table type parameter value accordingly
            // we need to establish the SqlDbType as is not default according to Microsoft
            if (type == typeof(byte[]))
            {
                // binary!
                parameter.DbType = System.Data.DbType.Binary;
            }
            else if (type == typeof(string[]))
            {
                // A null array stays DBNull, because wrapping it would give a collection built
                // from null instead of a SQL NULL table.
                if (parameter.Value != DBNull.Value)
                {
                    // if teh value is null it cannot become the embedded table typeparameter... :-(
                    parameter.Value = new StringParameterCollection(value as string[]);
                }

                if (sqlParameter != null)
                {
                    sqlParameter.SqlDbType = System.Data.SqlDbType.Structured;
                }
            }
            else if (type == typeof(Guid[]))
            {
                if (parameter.Value != DBNull.Value)
                {
                    // if teh value is null it cannot become the embedded table typeparameter... :-(
                    parameter.Value = new UniqueIdentifierParameterCollection(value as Guid[]);
                }

                // Structured has to be set explicitly, because the provider will not infer a
                // table-valued type from the value.
                if (sqlParameter != null)
                {
                    // in reality the developer has to specify the value... this cannot be overwritten
                    sqlParameter.SqlDbType = System.Data.SqlDbType.Structured;
                }
            }
            else if (value is IEnumerable<SqlDataRecord>)
            {
                // something gets streamed
                if (sqlParameter != null)
                {
                    // A value that streams SqlDataRecord rows is passed through unchanged and only
                    // marked as Structured.
                    sqlParameter.SqlDbType = System.Data.SqlDbType.Structured;
                }
            }

            // Parameters are added in the order their properties or keys are enumerated; because
            // values are bound by name, the target SQL must use these exact names.
            command.Parameters.Add(parameter);
        }

        private static string GetPropertyName<TMember>(Expression<Func<T, TMember>> propertySelector)
        {
            // Only a direct member access such as x => x.Name passes; a converted or nested
            // expression fails this check.
            var memberExpression = propertySelector.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("Argument must be property expression", "propertySelector");
            }

            // A field access is still a MemberExpression, so this second check turns fields away.
            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("Argument must be property expression", "propertySelector");
            }

            return propertyInfo.Name;
        }

        private List<string> doNotMapList;

        private Dictionary<string, string> parameterMappingList;
    }
}
