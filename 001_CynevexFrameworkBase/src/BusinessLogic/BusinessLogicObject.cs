/*
 * Provides a base for business logic classes that create and hold their data access objects. A
 * derived class asks GetDataAccessObject for an interface type. The first request for that
 * interface builds the implementing type with Activator, passes it through the
 * OnDataAccessObjectCreated hook and caches it by interface, and later requests get the cached
 * instance. IsAlive reports on the connections of all cached instances, and Dispose disposes them
 * together with the lazily created ApplicationSettings.
 */
namespace Cynevex.Framework.Base.BusinessLogic
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;
  using System.Security.Permissions;
  using Cynevex.Framework.Core.Interfaces;
  using Cynevex.Framework.Core.Utilities;
  using Cynevex.Framework.Core.Utilities.Helpers;
  using Cynevex.Framework.Settings;

  public class BusinessLogicObject : IBusinessLogicObject, IDisposable
  {
    /// <summary>
    /// Keyed by the requested interface type, so at most one instance per interface exists for the
    /// life of this object.
    /// </summary>
    private Dictionary<Type, IDataAccessObject> _dalInstances = null;
    private ApplicationSettings _applicationSettings = null;
    private Boolean _disposed = false;

    protected BusinessLogicObject()
    {
      _dalInstances = new Dictionary<Type, IDataAccessObject>(1);
    }

    /// <summary>
    /// Created on first use only; Dispose releases it only if it was created.
    /// </summary>
    protected ApplicationSettings ApplicationSettings
    {
      get
      {
        if (_applicationSettings is null)
        {
          _applicationSettings = new ApplicationSettings();
        }
        return _applicationSettings;
      }
    }

    private void RegisterDataAccessType(Type dataAccessInterface, Type dataAccessImplementingType, params Object[] args)
    {
      IDataAccessObject dataAccessInstance = (IDataAccessObject)Activator.CreateInstance(dataAccessImplementingType, args);
      // The hook's return value, not the raw instance, is what gets cached, so an override can
      // wrap or replace the instance.
      dataAccessInstance = OnDataAccessObjectCreated<IDataAccessObject>(dataAccessInstance);
      _dalInstances.Add(dataAccessInterface, dataAccessInstance);
    }

    protected virtual T OnDataAccessObjectCreated<T>(T dataAccessObject) where T : class, IDataAccessObject
    {
      return dataAccessObject;
    }

    [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification="Explicit interface type parameter is required")]
    protected virtual T GetDataAccessObject<T>(Type dataAccessImplementingType, params Object[] args) where T : IDataAccessObject
    {
      Type dataAccessInterface = typeof(T);

      // The implementing type and args matter only on the first call for an interface; later calls
      // return the cached instance even if they pass a different type.
      if (!_dalInstances.ContainsKey(dataAccessInterface))
      {
        RegisterDataAccessType(dataAccessInterface, dataAccessImplementingType, args);
      }

      return (T)_dalInstances[dataAccessInterface];
    }

    [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification="Explicit interface type parameter is required")]
    protected virtual T GetDataAccessObject<T>(String assemblyName, String implementingTypeName, params Object[] args) where T : IDataAccessObject
    {
      Assembly definingAssembly = Assembly.Load(assemblyName);
      // The database type from FrameworkSettings, upper-cased, is appended to the given name: for
      // a name of Sales.OrderDal and a DBType of sql, the type looked up is Sales.OrderDalSQL.
      Type dataAccessImplementingType = definingAssembly.GetType(String.Format(CultureInfo.InvariantCulture, "{0}{1}", implementingTypeName, FrameworkSettings.DBType.ToUpper(CultureInfo.InvariantCulture)));

      return GetDataAccessObject<T>(dataAccessImplementingType, args);
    }

    public virtual Boolean LooksAlive()
    {
      return true;
    }

    public virtual Boolean IsAlive()
    {
      // Returns true when no instance is cached yet, since All holds on an empty set.
      return _dalInstances.All(registeredDAL => registeredDAL.Value.IsConnected);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean disposing)
    {
      // Once the flag is set, later calls skip the release work, so disposing twice does not
      // dispose the data access objects again.
      if (!_disposed)
      {
        if (disposing)
        {
          foreach (IDataAccessObject instance in _dalInstances.Values)
          {
            instance.Dispose();
          }
          _dalInstances.Clear();
          _dalInstances = null;

          if (!(_applicationSettings is null))
          {
            _applicationSettings.Dispose();
            _applicationSettings = null;
          }
        }
      }

      _disposed = true;
    }
  }
}
