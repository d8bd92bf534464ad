/*
 * Two settings classes hand a stored settings XML string to a business-logic object: one is keyed
 * by the current application name, the other by a user id. Each class uses an injected logic
 * object or lazily creates a default one. Load passes the fetched string to SetXml, and Save
 * writes Data back as a string. UserSettings loads while it is being constructed, whereas
 * ApplicationSettings loads only when Load is called. Dispose releases the logic object if it
 * implements IDisposable and then clears it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cynevex.Framework.BusinessLogic.Settings;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Entities;

namespace Cynevex.Framework.Settings
{
    /// <summary>
    /// Represents settings related to the (current) application.
    /// </summary>
    public class ApplicationSettings : BaseSettings
    {
        /// <summary>
        /// Read from FrameworkSettings once, in the private constructor, and used as the key for
        /// every later load and save.
        /// </summary>
        private string _applicationName;

        private IApplicationSettings _logic;

        public ApplicationSettings()
            : this(FrameworkSettings.ApplicationName)
        {
        }

        public ApplicationSettings(IApplicationSettings logicObject)
            : this(FrameworkSettings.ApplicationName)
        {
            // Assigned after the chained constructor has run. If null is passed, the Logic
            // property falls back to creating the default business object.
            _logic = logicObject;
        }

        private ApplicationSettings(string applicationName)
        {
            _applicationName = applicationName;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "The property is designed as a getter.")]
        private IApplicationSettings Logic
        {
            get
            {
                // The default logic object is created on first use, so an injected one is never
                // replaced.
                if (_logic == null)
                {
                    _logic = new BusinessLogic.Settings.ApplicationSettings();
                }

                return _logic;
            }
        }

        /// <summary>
        /// Loads the settings from the DB.
        /// </summary>
        public void Load()
        {
            // Unlike the user variant, loading takes no session.
            SetXml(Logic.GetApplicationSettings(_applicationName));
        }

        /// <summary>
        /// Saves the settings to the DB.
        /// </summary>
        /// <param name="session">The session.</param>
        public void Save(Session session)
        {
            Logic.UpdateApplicationSettings(Data.ToString(), _applicationName, session);
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed before the logic object.
            base.Dispose(disposing);

            if (disposing)
            {
                if (_logic != null)
                {
                    var disposableObject = _logic as IDisposable;
                    if (disposableObject != null)
                    {
                        disposableObject.Dispose();
                    }

                    // Clearing the field means any use of Logic after disposal creates a fresh
                    // default object instead of reusing the disposed one.
                    _logic = null;
                }
            }
        }
    }

    /// <summary>
    /// Represents settings related to a user.
    /// </summary>
    public class UserSettings : BaseSettings
    {
        private Guid _userId;
        private IUserSettings _logic;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettings"/> class.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="session">The session.</param>
        public UserSettings(Guid userId, Session session)
        {
            _userId = userId;
            // Construction fetches the settings at once, so the session must be usable at this
            // point.
            Load(session);
        }

        public UserSettings(Guid userId, Session session, IUserSettings logicObject)
        {
            _userId = userId;
            // Set before Load so that the injected object also serves the initial load.
            _logic = logicObject;
            Load(session);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "The property is designed as a getter.")]
        private IUserSettings Logic
        {
            get
            {
                if (_logic == null)
                {
                    _logic = new BusinessLogic.Settings.UserSettings();
                }

                return _logic;
            }
        }

        /// <summary>
        /// Loads the settings from the DB.
        /// </summary>
        /// <param name="session">The session.</param>
        public void Load(Session session)
        {
            SetXml(Logic.GetUserSettings(_userId, session));
        }

        /// <summary>
        /// Saves the settings to the DB.
        /// </summary>
        /// <param name="session">The session.</param>
        public void Save(Session session)
        {
            // Whatever Data currently holds is saved under this user id, replacing what Load
            // fetched.
            Logic.UpdateUserSettings(Data.ToString(), _userId, session);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (_logic != null)
                {
                    var disposableObject = _logic as IDisposable;
                    if (disposableObject != null)
                    {
                        disposableObject.Dispose();
                    }

                    // As with the application settings, a later call through Logic would create a
                    // new default object.
                    _logic = null;
                }
            }
        }
    }
}
