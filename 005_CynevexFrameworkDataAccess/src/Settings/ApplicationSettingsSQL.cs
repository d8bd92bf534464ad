/*
 * Reads and saves the Settings text of one active GO_Application row through a single
 * SqlDataAdapter whose select and update commands share the connection built in
 * InitializeComponent. A caller fills a typed table by application name, edits its rows, then
 * passes the same table back to be saved. Both calls first pass the adapter, the optional
 * transaction and the connection to SetTransaction from Base. CreateTransaction opens that same
 * connection when a transaction is needed.
 */
#region Using Directives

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
    public partial class ApplicationSettingsSQL : Base, IApplicationSettings, IDataAccessObject
    {
        #region Constructors

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "Designer code")]
        public ApplicationSettingsSQL(IContainer container)
        {
            if (container != null)
            {
                // Once added, the container disposes this component together with its other
                // members.
                container.Add(this);
            }

            InitializeComponent();
        }


        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "Designer code.")]
        public ApplicationSettingsSQL()
        {
            InitializeComponent();
        }


        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "Designer code.")]
        public ApplicationSettingsSQL(string connectionString)
            : this()
        {
            // Runs after this(), so it replaces the connection string that InitializeComponent
            // assigned.
            connection.ConnectionString = connectionString;
        }

        #endregion // Constructors

        /// <summary>
        /// Clean up any resources being used. 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes later Dispose calls skip base.Dispose, so base cleanup runs at most
            // once.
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

        #region IApplicationSettings Members

        public int GetApplicationSettings(
                DSApplicationSettings.GO_ApplicationSettingsDataTable data,
                string applicationName,
                IDbTransaction transaction)
        {
            SetTransaction(daGO_ApplicationSettings, transaction, connection);

            // Only rows with Active = 1 and exactly this Name match, so an unknown or inactive
            // name adds nothing and Fill returns 0.
            daGO_ApplicationSettings.SelectCommand.Parameters["@Name"].Value = applicationName;

            return daGO_ApplicationSettings.Fill(data);
        }


        public int UpdateApplicationSettings(
                DSApplicationSettings.GO_ApplicationSettingsDataTable data,
                IDbTransaction transaction)
        {
            SetTransaction(daGO_ApplicationSettings, transaction, connection);

            // Only modified rows are written, each matched by its original Name. No insert or
            // delete command is set, so added or deleted rows make Update throw, and an UPDATE
            // that affects no record raises a concurrency exception.
            return daGO_ApplicationSettings.Update(data);
        }

        #endregion // Members

        protected override IDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            // BeginTransaction needs an open connection, and the connection stays open afterwards
            // for the transaction's commands.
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
