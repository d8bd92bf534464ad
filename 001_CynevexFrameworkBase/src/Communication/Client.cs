/*
 * Hands out business objects either as local in-process instances or as WCF channels, and handles
 * user log on and log off through a session object obtained the same way. A derived class
 * registers its local types when the base constructor calls RegisterLocalTypes. GetObject then
 * builds a registered type and wraps it with Policy Injection, or else treats the string as an
 * endpoint configuration name and creates a channel from a ChannelFactory cached per name.
 * Functionality roles returned at log on are cached under a key made from the session id and
 * removed at log off, and Dispose releases the session object and closes the cached factories.
 */
namespace Cynevex.Framework.Base.Communication
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.ServiceModel;
  using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;
  using Cynevex.Framework.BusinessLogic.Server;
  using Cynevex.Framework.Core.Utilities;
  using static Cynevex.Framework.Core.Utilities.Caching;
  using Cynevex.Framework.Core.Utilities.Cryptography;
  using Cynevex.Framework.Core.Utilities.Helpers;
  using Cynevex.Framework.Entities;
  using Session = Cynevex.Framework.Entities.Session;

  public abstract class Client : IDisposable
  {
    /// <summary>
    /// Cached per endpoint configuration name and closed only in Dispose.
    /// </summary>
    private SortedList<String, ChannelFactory> _channelFactories = null;
    /// <summary>
    /// Keyed by each type's full name, which is also the string callers pass to GetObject to get a
    /// local instance.
    /// </summary>
    private SortedList<String, Type> _localTypes = null;
    private ISession _sessionBusinessObject;
    private Boolean _disposed = false;

    protected abstract void RegisterLocalTypes();

    protected Client()
    {
      _localTypes = new SortedList<String, Type>();
      _channelFactories = new SortedList<String, ChannelFactory>();
      // This runs from the base constructor, before any constructor body of the derived class, so
      // an override must not rely on fields that body sets.
      this.RegisterLocalTypes();
    }

    protected virtual ISession SessionBusinessObject
    {
      get
      {
        // When CreationRequired reports true for the current value, a new session object is
        // fetched by its full type name, so it is local if that type was registered and a WCF
        // channel otherwise.
        if (_sessionBusinessObject.CreationRequired())
        {
          _sessionBusinessObject = this.GetObject<ISession>("Cynevex.Framework.BusinessLogic.Server.Session");
        }

        return _sessionBusinessObject;
      }
    }

    private T CreateWCFType<T>(String configuratuion)
    {
      ChannelFactory<T> channelFactory;

      // The cache is keyed by configuration name only, so one name is expected to be used with one
      // contract type.
      if (_channelFactories.ContainsKey(configuratuion))
      {
        channelFactory = _channelFactories[configuratuion] as ChannelFactory<T>;
      }
      else
      {
        channelFactory = new ChannelFactory<T>(configuratuion);
        _channelFactories.Add(configuratuion, channelFactory);
      }

      // Each call creates a new channel, even when the factory is reused.
      var value = channelFactory.CreateChannel();
      value = OnWcfObjectCreated<T>(value);

      return value;
    }

    private T CreateLocalObject<T>(String configuration)
    {
      Type localType = _localTypes[configuration];
      // Activator needs a public parameterless constructor on the registered type.
      var localObject = (T)Activator.CreateInstance(localType);
      localObject = OnLocalObjectCreated<T>(localObject);

      return localObject;
    }

    protected virtual void RegisterLocalType(Type localType)
    {
      if (localType is null)
      {
        throw new ArgumentNullException("localType");
      }

      if (localType.IsClass)
      {
        // Registering the same type twice makes SortedList.Add throw ArgumentException.
        _localTypes.Add(localType.FullName, localType);
      }
      else
      {
        throw new InvalidOperationException("Registered local types cannot be value types or interfaces.");
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "bl")]
    protected virtual T OnBLObjectCreated<T>(T blObject)
    {
      return blObject;
    }

    protected virtual T OnWcfObjectCreated<T>(T value)
    {
      var wcfObject = (ICommunicationObject)value;
      if (wcfObject != null)
      {
        // Lets a channel that enters the Faulted state be aborted automatically.
        wcfObject.Faulted += CommunicationObject_Error;
      }

      return value;
    }

    private void CommunicationObject_Error(Object sender, EventArgs e)
    {
      var commObject = (ICommunicationObject)sender;
      // Abort is used rather than Close, because a faulted WCF communication object cannot be
      // closed gracefully.
      if (commObject != null)
        commObject.Abort();
    }

    protected virtual T OnLocalObjectCreated<T>(T value)
    {
      return WrapObject<T>(value);
    }

    protected virtual T WrapObject<T>(T value)
    {
      // Local objects are returned as Policy Injection wrappers rather than as the raw instance.
      return PolicyInjection.Wrap<T>(value);
    }

    [Obsolete("This method returns first local type that implements the required interface. Use the overload and define the type directy.")]
    public T GetObject<T>()
    {
      if (typeof(T).IsInterface)
      {
        // SingleOrDefault throws InvalidOperationException when more than one registered type
        // implements T, and yields null when none does.
        Type localType = _localTypes.Values.SingleOrDefault(type => type.GetInterfaces().Contains(typeof(T)));

        if (localType != null)
        {
          return this.GetObject<T>(localType.FullName);
        }
        else
        {
          throw new ArgumentException("Cannot find a local type that implements the required interface. Use the overload and define the type directy.");
        }
      }
      else
      {
        throw new InvalidOperationException("Instance objects can only be retrieved as interfaces.");
      }
    }

    public T GetObject<T>(String configuration)
    {
      Object instance = null;

      // A string that is not a registered full type name is taken as a WCF endpoint configuration
      // name.
      if (_localTypes.Keys.Contains(configuration))
      {
        instance = this.CreateLocalObject<T>(configuration);
      }
      else
      {
        instance = this.CreateWCFType<T>(configuration);
      }

      // The hook is called with Object as its type argument, so an override sees the instance
      // without its contract type.
      instance = OnBLObjectCreated<Object>(instance);

      return (T)instance;
    }

    public virtual Session LogOn()
    {
      // Only anonymous and Windows authentication may use this overload; the user is identified
      // from the machine name and the current user's domain rather than from supplied credentials.
      if (FrameworkSettings.UserAuthenticationType == Core.Enumerations.UserAuthenticationType.Anonymous || FrameworkSettings.UserAuthenticationType == Core.Enumerations.UserAuthenticationType.Windows)
      {
        Session session = null;
        Hashtable functionalityRoles = null;

        this.SessionBusinessObject.UserIntegratedLogOn(FrameworkSettings.ApplicationName, Environment.MachineName, Environment.UserDomainName, FrameworkSettings.ApplicationName, out session, out functionalityRoles);
        // Stores the roles under the session id followed by Functionalities, for example
        // 42Functionalities for session id 42; LogOff removes the same key.
        Caching.AddItem<Hashtable>(String.Format(CultureInfo.InvariantCulture, "{0}Functionalities", session.SessionId.ToString()), functionalityRoles);

        return session;
      }
      else
      {
        throw new InvalidOperationException("For anonymous and windows integrated authentication type use the LogOn() method!");
      }
    }

    public virtual Session LogOn(String userName, String password)
    {
      // Application authentication only; the password is passed through MD5.HashString before it
      // goes to the session object.
      if (FrameworkSettings.UserAuthenticationType == Core.Enumerations.UserAuthenticationType.Application)
      {
        Session session = null;
        Hashtable functionalityRoles = null;

        this.SessionBusinessObject.UserLogOn(FrameworkSettings.ApplicationName, userName, MD5.HashString(password), Environment.MachineName, Environment.UserDomainName, FrameworkSettings.ApplicationName, out session, out functionalityRoles);
        Caching.AddItem<Hashtable>(String.Format(CultureInfo.InvariantCulture, "{0}Functionalities", session.SessionId.ToString()), functionalityRoles);

        return session;
      }
      else
      {
        throw new InvalidOperationException("For anonymous and windows integrated authentication type use the LogOn() method!");
      }
    }

    public virtual void LogOff(Session session)
    {
      if (session is null)
      {
        throw new ArgumentNullException("session");
      }

      // The cached roles are removed before the server call, so they are gone even if UserLogOff
      // throws.
      Caching.RemoveItem(String.Format(CultureInfo.InvariantCulture, "{0}Functionalities", session.SessionId.ToString()));
      this.SessionBusinessObject.UserLogOff(session);
      session = null;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          // The session object is disposed first, then the factories are closed, then the
          // registrations are dropped.
          if (!(_sessionBusinessObject is null))
          {
            _sessionBusinessObject.Dispose();
            _sessionBusinessObject = null;
          }

          if (!(_channelFactories is null))
          {
            DisposeFactories();
            _channelFactories.Clear();
            _channelFactories = null;
          }

          if (!(_localTypes is null))
          {
            _localTypes.Clear();
            _localTypes = null;
          }
        }
      }

      _disposed = true;
    }

    private void DisposeFactories()
    {
      foreach (ChannelFactory channelFactory in _channelFactories.Values)
      {
        channelFactory.Close();
      }
    }
  }
}
