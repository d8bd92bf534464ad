/*
 * Reads and writes activity log rows, and looks up security objects by name, on SQL Server through
 * ADO.NET adapters and commands that all share the one SqlConnection built in InitializeComponent.
 * UpdateActivityLog sends a changed data table through an adapter whose select returns only active
 * rows and whose delete command only marks rows inactive. Each name lookup binds an optional
 * transaction through Base.SetTransaction. When no transaction is given, the lookup opens the
 * connection itself and closes it afterwards. CreateTransaction opens the shared connection and
 * leaves it open for the transaction that it returns.
 */
namespace Cynevex.Framework.DataAccess.Server
{
    using System.Data;
    using System.Data.SqlClient;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System;

    using Cynevex.Framework.Core.Interfaces;
    using Cynevex.Framework.Entities;
    using static Cynevex.Framework.Entities.Server.DSActivityLog;

    /// <summary>
    /// Microsoft SQL Server implementation for <see cref="IActivity"/> 
    /// interface.
    /// </summary>
    public class ActivitySQL
        : Base, IActivity
    {
        
        /// <summary>
        /// Disposed in Dispose when non-null; receives no components in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Activity log adapter; its select, insert, update and delete commands are wired in
        /// InitializeComponent and run by UpdateActivityLog.
        /// </summary>
        private System.Data.SqlClient.SqlDataAdapter daGO_ActivityLog;
        private System.Data.SqlClient.SqlCommand cmdGO_ActivityLogDelete;
        /// <summary>
        /// The single connection that every command uses, so a transaction set on it covers all of
        /// them.
        /// </summary>
        private System.Data.SqlClient.SqlConnection connection;
        private System.Data.SqlClient.SqlCommand cmdGO_ActivityLogInsert;
        private System.Data.SqlClient.SqlCommand cmdGO_ActivityLogSelect;
        private System.Data.SqlClient.SqlCommand cmdGO_ActivityLogUpdate;
        /// <summary>
        /// Used only through its select command, which returns one value for a security object
        /// name.
        /// </summary>
        private SqlDataAdapter daID_SecurityObjectByName;
        private SqlCommand cmdID_SecurityObjectByNameSelect;
        private SqlCommand cmdSecurityObjectFlagsByNameSelect;
        private SqlDataAdapter daSecurityObjectFlagsByName;

        //
        // Constructors
        //

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySQL" />
        /// class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        public ActivitySQL()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySQL" />
        /// class.
        /// </summary>
        /// <param name="container">The container.</param>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        public ActivitySQL(IContainer container)
        {
            // A null container is accepted, and the instance is then simply not added to any
            // container.
            if(container != null)
            {
                container.Add(this);
            }

            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivitySQL" />
        /// class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        public ActivitySQL(string connectionString)
            : this()
        {
            // Runs after this(), so it replaces the connection string that InitializeComponent
            // assigned.
            this.connection.ConnectionString = connectionString;
        }

        //
        // Protected properties
        //

        /// <summary>
        /// Gets the connection that is associated with the current 
        /// data access object.
        /// </summary>
        protected override System.Data.IDbConnection Connection
        {
            get { return this.connection; }
        }

        //
        // IActivity Members
        //

        /// <summary>
        /// Updates the activity log details.
        /// </summary>
        /// <param name="input">The <see cref="DSActivityLog.GO_ActivityLogDataTable" />
        /// input.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns>
        /// The number of rows changed for previous operation.
        /// </returns>
        public int UpdateActivityLog(
            GO_ActivityLogDataTable input,
            IDbTransaction transaction)
        {
            // Binds the adapter's commands to the caller's transaction and this connection before
            // any row is sent.
            Base.SetTransaction(this.daGO_ActivityLog, transaction, this.connection);
            // The adapter runs the insert, update or delete command for each row according to its
            // RowState and returns the affected row count; a deleted row gets Active = 0 and a new
            // LastChanged rather than being removed.
            return this.daGO_ActivityLog.Update(input);
        }

        /// <summary>
        ///Gets the id security object.
        /// </summary>
        /// <param name="securityObjectName">Name of the security object.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns>The id associated with the security object name.</returns>
        public System.Guid GetIdSecurityObjectFromName(string securityObjectName, IDbTransaction transaction)
        {
            // Stays Guid.Empty when no row matches or the stored value is NULL, so an unknown name
            // yields Empty.
            System.Guid rtn = System.Guid.Empty;
            try
            {
                Base.SetTransaction(this.daID_SecurityObjectByName.SelectCommand, transaction, this.connection);

                // With a transaction, the connection is left as the transaction holds it; without
                // one, this method opens it here, and the finally block closes it only in that
                // same case.
                if (transaction == null && this.connection.State != ConnectionState.Open)
                {
                    this.connection.Open();
                }

                this.daID_SecurityObjectByName.SelectCommand.Parameters["@Name"].Value = securityObjectName;

                // ExecuteScalar reads the first column of the first row; it gives null for no rows
                // and DBNull for a NULL value, and both leave rtn unchanged.
                object result = this.daID_SecurityObjectByName.SelectCommand.ExecuteScalar();
                if (result != null && result != System.DBNull.Value)
                {
                    rtn = (System.Guid)result;
                }
            }
            finally
            {
                if (transaction == null && this.connection.State == ConnectionState.Open)
                {
                    this.connection.Close();
                }
            }

            return rtn;
        }

        /// <summary>
        /// Returns the Flags column for the security object with the given name, using the same
        /// open and close rules as GetIdSecurityObjectFromName, with the value read through
        /// Base.ExecuteScalar&lt;int&gt;.
        /// </summary>
        public int GetIdSecurityObjectFlagsFromName(string securityObjectName, IDbTransaction transaction)
        {
            int rtn = 0;
            try
            {
                Base.SetTransaction(this.daSecurityObjectFlagsByName.SelectCommand, transaction, this.connection);

                if (transaction == null && this.connection.State != ConnectionState.Open)
                {
                    this.connection.Open();
                }

                this.daSecurityObjectFlagsByName.SelectCommand.Parameters["@Name"].Value = securityObjectName;

                rtn = Base.ExecuteScalar<int>(this.daSecurityObjectFlagsByName.SelectCommand);
            }
            finally
            {
                if (transaction == null && this.connection.State == ConnectionState.Open)
                {
                    this.connection.Close();
                }
            }

            return rtn;
        }

        //
        // Base Members
        //

        /// <summary>
        /// Create a transaction for the underlying data access implementation.
        /// </summary>
        /// <returns>
        /// Any data access transaction object that implements the 
        /// <see cref="IDbTransaction"/> interface.
        /// </returns>
        /// <param name="isolationLevel">The isolation level.</param>
        protected override System.Data.IDbTransaction CreateTransaction(System.Data.IsolationLevel isolationLevel)
        {
            // The connection is left open because the returned transaction needs it; the lookups
            // then skip closing it while that transaction is passed in.
            if (this.connection.State != ConnectionState.Open)
            {
                this.connection.Open();
            }

            return this.connection.BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ActivitySQL"/> 
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <strong>true</strong> to release both managed and unmanaged resources; 
        /// <strong>false</strong> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing is true, while base.Dispose runs in
            // both cases.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "resources", Justification = "Designer")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivitySQL));
            this.daGO_ActivityLog = new System.Data.SqlClient.SqlDataAdapter();
            this.cmdGO_ActivityLogDelete = new System.Data.SqlClient.SqlCommand();
            this.connection = new System.Data.SqlClient.SqlConnection();
            this.cmdGO_ActivityLogInsert = new System.Data.SqlClient.SqlCommand();
            this.cmdGO_ActivityLogSelect = new System.Data.SqlClient.SqlCommand();
            this.cmdGO_ActivityLogUpdate = new System.Data.SqlClient.SqlCommand();
            this.daID_SecurityObjectByName = new System.Data.SqlClient.SqlDataAdapter();
            this.cmdID_SecurityObjectByNameSelect = new System.Data.SqlClient.SqlCommand();
            this.cmdSecurityObjectFlagsByNameSelect = new System.Data.SqlClient.SqlCommand();
            this.daSecurityObjectFlagsByName = new System.Data.SqlClient.SqlDataAdapter();
            // 
            // daGO_ActivityLog
            // 
            this.daGO_ActivityLog.DeleteCommand = this.cmdGO_ActivityLogDelete;
            this.daGO_ActivityLog.InsertCommand = this.cmdGO_ActivityLogInsert;
            this.daGO_ActivityLog.SelectCommand = this.cmdGO_ActivityLogSelect;
            this.daGO_ActivityLog.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "GO_ActivityLog", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("ID_ActivityLog", "ID_ActivityLog"),
                        new System.Data.Common.DataColumnMapping("ID_SessionLog", "ID_SessionLog"),
                        new System.Data.Common.DataColumnMapping("ID_SecurityObject", "ID_SecurityObject"),
                        new System.Data.Common.DataColumnMapping("LogDate", "LogDate"),
                        new System.Data.Common.DataColumnMapping("LogType", "LogType"),
                        new System.Data.Common.DataColumnMapping("LogDescription", "LogDescription")})});
            this.daGO_ActivityLog.UpdateCommand = this.cmdGO_ActivityLogUpdate;
            // 
            // cmdGO_ActivityLogDelete
            // 
            this.cmdGO_ActivityLogDelete.CommandText = "UPDATE GO_ActivityLog\r\n    SET Active = 0, \r\n        LastChanged = GetDate() \r\n    WHERE (ID_ActivityLog = @Original_ID_ActivityLog)";
            this.cmdGO_ActivityLogDelete.Connection = this.connection;
            this.cmdGO_ActivityLogDelete.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@Original_ID_ActivityLog", System.Data.SqlDbType.UniqueIdentifier, 16, System.Data.ParameterDirection.Input, false, 0, 0, "ID_ActivityLog", System.Data.DataRowVersion.Original, null)});
            // 
            // connection
            // 
            this.connection.ConnectionString = "packet size=4096;user id=<DB_USER>;password=<DB_PASSWORD>;data source=dev;persist securi" +
                "ty info=False;initial catalog=ISFramework2";
            this.connection.FireInfoMessageEventOnUserErrors = false;
            // 
            // cmdGO_ActivityLogInsert
            // 
            this.cmdGO_ActivityLogInsert.CommandText = "INSERT INTO GO_ActivityLog(ID_ActivityLog, ID_SessionLog, ID_SecurityObject, LogDate, LogType, LogDescription) \r\n    VALUES (@ID_ActivityLog, @ID_SessionLog, @ID_SecurityObject, @LogDate, @LogType, @LogDescription)";
            this.cmdGO_ActivityLogInsert.Connection = this.connection;
            this.cmdGO_ActivityLogInsert.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@ID_ActivityLog", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_ActivityLog"),
            new System.Data.SqlClient.SqlParameter("@ID_SessionLog", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_SessionLog"),
            new System.Data.SqlClient.SqlParameter("@ID_SecurityObject", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_SecurityObject"),
            new System.Data.SqlClient.SqlParameter("@LogDate", System.Data.SqlDbType.DateTime, 8, "LogDate"),
            new System.Data.SqlClient.SqlParameter("@LogType", System.Data.SqlDbType.Int, 4, "LogType"),
            new System.Data.SqlClient.SqlParameter("@LogDescription", System.Data.SqlDbType.NText, 0, "LogDescription")});
            // 
            // cmdGO_ActivityLogSelect
            // 
            this.cmdGO_ActivityLogSelect.CommandText = "SELECT ID_ActivityLog, ID_SessionLog, ID_SecurityObject, LogDate, LogType, LogDescription \r\n    FROM GO_ActivityLog \r\n    WHERE (Active = 1)";
            this.cmdGO_ActivityLogSelect.Connection = this.connection;
            // 
            // cmdGO_ActivityLogUpdate
            // 
            this.cmdGO_ActivityLogUpdate.CommandText = "UPDATE GO_ActivityLog \r\n    SET ID_SessionLog = @ID_SessionLog, \r\n        ID_SecurityObject = @ID_SecurityObject, \r\n        LogDate = @LogDate, \r\n        LogType = @LogType, \r\n        LogDescription = @LogDescription, \r\n        LastChanged = GETDATE() \r\n    WHERE (ID_ActivityLog = @Original_ID_ActivityLog)";
            this.cmdGO_ActivityLogUpdate.Connection = this.connection;
            this.cmdGO_ActivityLogUpdate.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@ID_ActivityLog", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_ActivityLog"),
            new System.Data.SqlClient.SqlParameter("@ID_SessionLog", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_SessionLog"),
            new System.Data.SqlClient.SqlParameter("@ID_SecurityObject", System.Data.SqlDbType.UniqueIdentifier, 16, "ID_SecurityObject"),
            new System.Data.SqlClient.SqlParameter("@LogDate", System.Data.SqlDbType.DateTime, 8, "LogDate"),
            new System.Data.SqlClient.SqlParameter("@LogType", System.Data.SqlDbType.Int, 4, "LogType"),
            new System.Data.SqlClient.SqlParameter("@LogDescription", System.Data.SqlDbType.NText, 0, "LogDescription"),
            new System.Data.SqlClient.SqlParameter("@Original_ID_ActivityLog", System.Data.SqlDbType.UniqueIdentifier, 16, System.Data.ParameterDirection.Input, false, 0, 0, "ID_ActivityLog", System.Data.DataRowVersion.Original, null)});
            // 
            // daID_SecurityObjectByName
            // 
            this.daID_SecurityObjectByName.SelectCommand = this.cmdID_SecurityObjectByNameSelect;
            this.daID_SecurityObjectByName.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "GO_SecurityObject", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("ID_SecurityObject", "ID_SecurityObject")})});
            // 
            // cmdID_SecurityObjectByNameSelect
            // 
            this.cmdID_SecurityObjectByNameSelect.CommandText = "SELECT ID_SecurityObject \r\n    FROM GO_SecurityObject WITH (NOLOCK) \r\n    WHERE (Name = @Name)";
            this.cmdID_SecurityObjectByNameSelect.Connection = this.connection;
            this.cmdID_SecurityObjectByNameSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 1024, "Name")});
            // 
            // cmdSecurityObjectFlagsByNameSelect
            // 
            this.cmdSecurityObjectFlagsByNameSelect.CommandText = "SELECT     Flags\r\n    FROM         dbo.GO_SecurityObject WITH (NOLOCK)\r\n    WHERE     (Name = @Name)";
            this.cmdSecurityObjectFlagsByNameSelect.Connection = this.connection;
            this.cmdSecurityObjectFlagsByNameSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
            new System.Data.SqlClient.SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 1024, "Name")});
            // 
            // daSecurityObjectFlagsByName
            // 
            this.daSecurityObjectFlagsByName.SelectCommand = this.cmdSecurityObjectFlagsByNameSelect;
        }
    }
}
