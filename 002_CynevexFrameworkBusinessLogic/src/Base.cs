/*
 * Base class for business-logic objects that creates data-access objects by reflection and carries
 * the dispose pattern. The string overload loads an assembly, builds a type name, and hands the
 * resolved type to the Type overload, which instantiates and casts it.
 */
namespace Cynevex.Framework.BusinessLogic
{
    using System;
    using System.Globalization;
    using System.Reflection;

    public class Base : Core.Interfaces.IBusinessLogicObject, IDisposable
    {
        private bool _disposed;
        protected Base() {}

        public bool LooksAlive()
        {
            // Both health checks return true unconditionally.
            return true;
        }

        public bool IsAlive()
        {
            return true;
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Design",
    "CA1004:GenericMethodsShouldProvideTypeParameter",
    Justification = "Explicit interface type parameter is required")]
        protected virtual T GetDataAccessObject<T>(
            Type dataAccessImplementingType,
            params object[] args) where T : Cynevex.Framework.Core.Interfaces.IDataAccessObject
        {
            // Args pick the constructor; the cast throws InvalidCastException when the created
            // type does not implement T.
            return (T)Activator.CreateInstance(dataAccessImplementingType, args);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Design",
    "CA1004:GenericMethodsShouldProvideTypeParameter",
    Justification = "Explicit interface type parameter is required")]
        protected virtual T GetDataAccessObject<T>(
            string assemblyName,
            string implementingTypeName,
            params object[] args) where T : Cynevex.Framework.Core.Interfaces.IDataAccessObject
        {
            Assembly daAssembly = Assembly.Load(assemblyName);
            // The upper-cased DBType setting is appended, so "OrderDao" with DBType "sql" resolves
            // "OrderDaoSQL"; an unmatched name yields null, which CreateInstance rejects.
            Type daImplementingType = daAssembly.GetType(string.Format(CultureInfo.InvariantCulture, "{0}{1}", implementingTypeName, Core.Utilities.FrameworkSettings.DBType.ToUpper(CultureInfo.InvariantCulture)));
            return this.GetDataAccessObject<T>(daImplementingType, args);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because cleanup already ran.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {

            }
            // Marks the instance disposed, so later calls skip the guarded block.
            this._disposed = true;
        }

        #endregion
    }
}
