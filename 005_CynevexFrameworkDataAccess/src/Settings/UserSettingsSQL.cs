/*
 * Loads and saves the Settings column of one active GO_User row, keyed by a Guid user ID, through
 * one SqlDataAdapter whose select and update commands share the designer-built connection. The
 * table filled by GetUserSettings is the one passed to UpdateUserSettings, and both calls pass the
 * adapter and the optional transaction to SetTransaction first. CreateTransaction opens the same
 * connection on demand.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;

using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Settings;

#endregion // Using Directives

namespace Cynevex.Framework.DataAccess.Settings
{
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "SQL",
        Justification = "Naming convention for database switching.")
    ]
    public partial class UserSettingsSQL : Base, IUserSettings, IDataAccessObject
    {
        #region Constructors

        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Designer code.")]
        public UserSettingsSQL(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }

            InitializeComponent();
        }


        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily", Justification = "Designer code.")]
        public UserSettingsSQL()
        {
            InitializeComponent();
        }


        public UserSettingsSQL(string connectionString) : this()
        {
            // Overwrites the connection string that this() set in InitializeComponent.
            connection.ConnectionString = connectionString;
        }

        #endregion // Constructors

        /// <summary>
        /// Clean up any resources being used. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }

            _disposed = true;
        }

        #region IUserSettings Members

        public int GetUserSettings(DSUserSettings.GO_UserSettingsDataTable data, Guid userId, IDbTransaction transaction)
        {
            SetTransaction(daGO_UserSettings, transaction, connection);

            // A user ID with no row, or whose row has Active other than 1, makes Fill add nothing
            // and return 0.
            daGO_UserSettings.SelectCommand.Parameters["@ID_User"].Value = userId;

            return daGO_UserSettings.Fill(data);
        }


        public int UpdateUserSettings(DSUserSettings.GO_UserSettingsDataTable data, IDbTransaction transaction)
        {
            SetTransaction(daGO_UserSettings, transaction, connection);

            // The UPDATE is matched by the row's original ID_User, so an edited ID still targets
            // the stored record. Rows that are added or deleted make Update throw, because only an
            // update command is set.
            return daGO_UserSettings.Update(data);
        }

        #endregion

        protected override IDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            // BeginTransaction throws on a closed connection, so the connection is opened first
            // and then left open.
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }

            return connection.BeginTransaction(isolationLevel);
        }

        protected override IDbConnection Connection
        {
            get { return connection; }
        }
    }
}
