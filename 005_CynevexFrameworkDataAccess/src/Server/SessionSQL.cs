/*
 * Runs the SQL Server queries behind session handling: user logon (case-sensitive,
 * case-insensitive and anonymous), functionality and security-object permissions per user and
 * application, session-log reads and writes, and lookup of an application id by name.
 * InitializeComponent wires every command and data adapter to one SqlConnection, so all methods
 * share that connection and its connection string. Each public method first passes its adapter or
 * command, the caller's transaction and the connection to SetTransaction, then sets parameters and
 * fills a typed DSSession table or executes. Session-log deletes are soft: rows get Active = 0,
 * and reads return only active rows.
 */
#region

using System;
using System.Data;
using System.Data.SqlClient;

using Cynevex.Framework.Entities.Server;

#endregion

namespace Cynevex.Framework.DataAccess.Server
{
  public class SessionSQL : Base, ISession
  {
    /// <summary>
    /// The one connection used by every command built in InitializeComponent; CreateTransaction
    /// opens it on demand.
    /// </summary>
    private System.Data.SqlClient.SqlConnection connection;
    private System.Data.SqlClient.SqlDataAdapter daLogIn;
    private System.Data.SqlClient.SqlCommand cmdLogInSelect;
    private System.Data.SqlClient.SqlDataAdapter daCaseInsensitiveLogIn;
    private System.Data.SqlClient.SqlCommand cmdCaseInsensitiveLogInSelect;
    private System.Data.SqlClient.SqlDataAdapter daAnonymusLogIn;
    private System.Data.SqlClient.SqlCommand cmdAnonymusLogInSelect;
    private System.Data.SqlClient.SqlDataAdapter daGO_SessionLog;
    private System.Data.SqlClient.SqlCommand cmdGO_SessionLogSelect;
    private System.Data.SqlClient.SqlCommand cmdGO_SessionLogInsert;
    private System.Data.SqlClient.SqlCommand cmdGO_SessionLogUpdate;
    private System.Data.SqlClient.SqlCommand cmdGO_SessionLogDelete;
    private System.Data.SqlClient.SqlDataAdapter daSecurityObjectPermissionByID_User;
    private System.Data.SqlClient.SqlCommand cmdSecurityObjectPermissionByID_UserSelect;
    private System.Data.SqlClient.SqlDataAdapter daGO_Functionality;
    private System.Data.SqlClient.SqlCommand cmdGO_FunctioanlitySelect;
    private System.Data.SqlClient.SqlDataAdapter daGO_FunctionalityByID_User;
    private System.Data.SqlClient.SqlCommand cmdGO_FunctioanlitySelectByID_User;
    private System.Data.SqlClient.SqlDataAdapter daSecurityObjectPermissionAll;
    private System.Data.SqlClient.SqlCommand cmdSecurityObjectPermissionAllSelect;
    private System.Data.SqlClient.SqlDataAdapter daGO_SessionLogByID_User;
    private System.Data.SqlClient.SqlCommand cmdGO_SessionLogByID_UserDelete;
    private System.Data.SqlClient.SqlCommand cmdID_ApplicationSelectByName;
    private System.ComponentModel.Container components;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily",
      Justification = "Dana should have handled this")]
    public SessionSQL(System.ComponentModel.IContainer container)
    {
      // Registering with a container lets that container dispose this instance; a null container
      // is skipped.
      if (container != null)
      {
        container.Add(this);
      }

      InitializeComponent();
    }

    #region Constructors

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
    public SessionSQL()
      : base()
    {
      InitializeComponent();
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
    public SessionSQL(string connectionString)
      : this()
    {
      // Runs after the parameterless constructor, so it replaces the connection string set in
      // InitializeComponent.
      this.connection.ConnectionString = connectionString;
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so the null check is what keeps this from
      // throwing.
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Performance", "CA1804:RemoveUnusedLocals",
      MessageId = "resources", Justification = "Designer")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(SessionSQL));
      this.connection = new System.Data.SqlClient.SqlConnection();
      this.daGO_SessionLog = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdGO_SessionLogDelete = new System.Data.SqlClient.SqlCommand();
      this.cmdGO_SessionLogInsert = new System.Data.SqlClient.SqlCommand();
      this.cmdGO_SessionLogSelect = new System.Data.SqlClient.SqlCommand();
      this.cmdGO_SessionLogUpdate = new System.Data.SqlClient.SqlCommand();
      this.daSecurityObjectPermissionByID_User = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdSecurityObjectPermissionByID_UserSelect = new System.Data.SqlClient.SqlCommand();
      this.daLogIn = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdLogInSelect = new System.Data.SqlClient.SqlCommand();
      this.daCaseInsensitiveLogIn = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdCaseInsensitiveLogInSelect = new System.Data.SqlClient.SqlCommand();
      this.daAnonymusLogIn = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdAnonymusLogInSelect = new System.Data.SqlClient.SqlCommand();
      this.daSecurityObjectPermissionAll = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdSecurityObjectPermissionAllSelect = new System.Data.SqlClient.SqlCommand();
      this.daGO_SessionLogByID_User = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdGO_SessionLogByID_UserDelete = new System.Data.SqlClient.SqlCommand();
      this.daGO_Functionality = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdGO_FunctioanlitySelect = new System.Data.SqlClient.SqlCommand();
      this.daGO_FunctionalityByID_User = new System.Data.SqlClient.SqlDataAdapter();
      this.cmdGO_FunctioanlitySelectByID_User = new System.Data.SqlClient.SqlCommand();
      this.cmdID_ApplicationSelectByName = new System.Data.SqlClient.SqlCommand();
      //
      // connection
      //
      this.connection.ConnectionString = "packet size=4096;user id=isf;password=PASSWORD_PLACEHOLDER;data source=dev;persist " +
        "security info=False;initial catalog=ISFramework2";
      //
      // daGO_Functionality
      //
      this.daGO_Functionality.SelectCommand = this.cmdGO_FunctioanlitySelect;
      this.daGO_Functionality.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                  new System.Data.Common.DataTableMapping(
                                                                                                  "Table",
                                                                                                  "GO_Functionality",
                                                                                                  new System.Data.
                                                                                                    Common.DataColumnMapping
                                                                                                    [] {
                                                                                                         new System.Data.Common.
                                                                                                           DataColumnMapping(
                                                                                                           "ID_Functionality",
                                                                                                           "ID_Functionality"),
                                                                                                         new System.Data.Common.
                                                                                                           DataColumnMapping(
                                                                                                           "Name", "Name"),
                                                                                                         new System.Data.Common.
                                                                                                           DataColumnMapping(
                                                                                                           "ResourceStringKey",
                                                                                                           "ResourceStringKey"),
                                                                                                         new System.Data.Common.
                                                                                                           DataColumnMapping("Permission", "Permission")})
                                                                                                });
      //
      // cmdGO_FunctioanlitySelect
      //
      this.cmdGO_FunctioanlitySelect.CommandText =
        "SELECT ID_Functionality, Name, ResourceStringKey, 0 AS Permission\r\n    FROM GO_F" +
        "unctionality\r\n    WHERE (Active = 1) AND (ID_Application = @ID_Application)";
      this.cmdGO_FunctioanlitySelect.Connection = this.connection;
      this.cmdGO_FunctioanlitySelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                     new System.Data.SqlClient.
                                                                                                     SqlParameter("@ID_Application",
                                                                                                                  System.Data.
                                                                                                                    SqlDbType.
                                                                                                                    UniqueIdentifier,
                                                                                                                  16,
                                                                                                                  "ID_Application")});
      //
      // daGO_FunctionalityByID_User
      //
      this.daGO_FunctionalityByID_User.SelectCommand = this.cmdGO_FunctioanlitySelectByID_User;
      this.daGO_FunctionalityByID_User.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                           new System.Data.Common.DataTableMapping(
                                                                                                           "Table",
                                                                                                           "GO_Functionality",
                                                                                                           new System.Data.
                                                                                                             Common.DataColumnMapping
                                                                                                             [] {
                                                                                                                  new System.Data.Common.
                                                                                                                    DataColumnMapping(
                                                                                                                    "ID_Functionality",
                                                                                                                    "ID_Functionality"),
                                                                                                                  new System.Data.Common.
                                                                                                                    DataColumnMapping(
                                                                                                                    "Name",
                                                                                                                    "Name"),
                                                                                                                  new System.Data.Common.
                                                                                                                    DataColumnMapping(
                                                                                                                    "ResourceStringKey",
                                                                                                                    "ResourceStringKey"),
                                                                                                                  new System.Data.Common.
                                                                                                                    DataColumnMapping(
                                                                                                                    "Permission",
                                                                                                                    "Permission")})
                                                                                                         });
      //
      // cmdGO_FunctioanlitySelectByID_User
      //
      this.cmdGO_FunctioanlitySelectByID_User.CommandText =
        "SELECT        f.ID_Functionality, f.Name, f.ResourceStringKey, r2f.Flag" +
          "s AS Permission\r\n    FROM        GO_User2Role AS u2r INNER JOIN\r\n            " +
          "        GO_Role AS r ON u2r.ID_Role = r.ID_Role INNER JOIN\r\n                " +
          "    GO_Role2Functionality AS r2f ON r.ID_Role = r2f.ID_Role INNER JOIN\r\n   " +
          "                 GO_Functionality AS f ON r2f.ID_Functionality = f.ID_Functi" +
          "onality\r\n    WHERE       (u2r.Active = 1) AND (r.Active = 1) AND (r2f.Active" +
          " = 1) AND (f.Active = 1)\r\n                AND (u2r.ID_User = @ID_User) AND " +
          "(r.ID_Application = @ID_Application) AND (f.ID_Application = @ID_Application)";
      this.cmdGO_FunctioanlitySelectByID_User.Connection = this.connection;
      this.cmdGO_FunctioanlitySelectByID_User.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                             new System.Data.SqlClient.
                                                                                                             SqlParameter("@ID_Application",
                                                                                                                          System.Data.
                                                                                                                            SqlDbType.
                                                                                                                            UniqueIdentifier,
                                                                                                                          16,
                                                                                                                          "ID_Application"),
                                                                                                             new System.Data.SqlClient.
                                                                                                             SqlParameter("@ID_User",
                                                                                                                          System.Data.
                                                                                                                            SqlDbType.
                                                                                                                            UniqueIdentifier,
                                                                                                                          16,
                                                                                                                          "ID_User")});
      //
      // daGO_SessionLog
      //
      this.daGO_SessionLog.DeleteCommand = this.cmdGO_SessionLogDelete;
      this.daGO_SessionLog.InsertCommand = this.cmdGO_SessionLogInsert;
      this.daGO_SessionLog.SelectCommand = this.cmdGO_SessionLogSelect;
      this.daGO_SessionLog.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                              new System.Data.Common.DataTableMapping(
                                                                                              "Table", "GO_SessionLog",
                                                                                              new System.Data.Common.
                                                                                                DataColumnMapping[] {
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "ID_SessionLog",
                                                                                                                        "ID_SessionLog"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "ID_User",
                                                                                                                        "ID_User"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "ID_Application",
                                                                                                                        "ID_Application"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "Cookie",
                                                                                                                        "Cookie"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "ACL",
                                                                                                                        "ACL"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "LogLastAccess",
                                                                                                                        "LogLastAccess"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "LogCreated",
                                                                                                                        "LogCreated"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "Machine",
                                                                                                                        "Machine"),
                                                                                                                      new System.Data.Common.
                                                                                                                        DataColumnMapping(
                                                                                                                        "Account",
                                                                                                                        "Account")})
                                                                                            });
      this.daGO_SessionLog.UpdateCommand = this.cmdGO_SessionLogUpdate;
      //
      // cmdGO_SessionLogDelete
      //
      this.cmdGO_SessionLogDelete.CommandText =
        "UPDATE GO_SessionLog \r\n    SET Active = 0, \r\n        LastChanged = GetDate() \r\n   " +
          " WHERE (ID_SessionLog = @Original_ID_SessionLog)";
      this.cmdGO_SessionLogDelete.Connection = this.connection;
      this.cmdGO_SessionLogDelete.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Original_ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16,
                                                                                                              System.Data.
                                                                                                                ParameterDirection.
                                                                                                                Input,
                                                                                                              false, 0, 0,
                                                                                                              "ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                DataRowVersion.
                                                                                                                Original,
                                                                                                              null)});
      //
      // cmdGO_SessionLogInsert
      //
      this.cmdGO_SessionLogInsert.CommandText =
        "INSERT INTO GO_SessionLog(ID_SessionLog, ID_User, ID_Application, Cookie, ACL, LogL" +
          "astAccess, LogCreated, Machine, Account) \r\n    VALUES (@ID_SessionLog, @ID_User," +
          " @ID_Application, @Cookie, @ACL, @LogLastAccess, @LogCreated, @Machine, @Account)";
      this.cmdGO_SessionLogInsert.Connection = this.connection;
      this.cmdGO_SessionLogInsert.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16,
                                                                                                              "ID_SessionLog"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ID_User",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16, "ID_User"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter(
                                                                                                 "@ID_Application",
                                                                                                 System.Data.SqlDbType.
                                                                                                   UniqueIdentifier, 16,
                                                                                                 "ID_Application"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Cookie",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Cookie"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ACL", System.Data.
                                                                                                                        SqlDbType.
                                                                                                                        Image,
                                                                                                              0, "ACL"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter(
                                                                                                 "@LogLastAccess",
                                                                                                 System.Data.SqlDbType.
                                                                                                   DateTime, 8,
                                                                                                 "LogLastAccess"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@LogCreated",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                DateTime, 8,
                                                                                                              "LogCreated"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Machine",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Machine"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Account",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Account")});
      //
      // cmdGO_SessionLogSelect
      //
      this.cmdGO_SessionLogSelect.CommandText =
        "SELECT ID_SessionLog, ID_User, ID_Application, Cookie, ACL, LogLastAccess, LogCreated, " +
          "Machine, Account \r\n    FROM GO_SessionLog \r\n    WHERE (ID_SessionLog = @ID_Sessio" +
          "nLog) AND (Active = 1)";
      this.cmdGO_SessionLogSelect.Connection = this.connection;
      this.cmdGO_SessionLogSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16,
                                                                                                              "ID_SessionLog")});
      //
      // cmdGO_SessionLogUpdate
      //
      this.cmdGO_SessionLogUpdate.CommandText =
        "UPDATE GO_SessionLog\r\n    SET ID_User = @ID_User, \r\n        ID_Application = @ID_Applicatio" +
          "n, \r\n        Cookie = @Cookie, \r\n        ACL = @ACL,\r\n        LogLastAccess = @L" +
          "ogLastAccess, \r\n        LogCreated = @LogCreated, \r\n        Machine = @Machine, \r\n " +
          "       Account = @Account,\r\n        LastChanged = GetDate() \r\n    WHERE (ID_Sess" +
          "ionLog = @Original_ID_SessionLog)";
      this.cmdGO_SessionLogUpdate.Connection = this.connection;
      this.cmdGO_SessionLogUpdate.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ID_User",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16, "ID_User"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter(
                                                                                                 "@ID_Application",
                                                                                                 System.Data.SqlDbType.
                                                                                                   UniqueIdentifier, 16,
                                                                                                 "ID_Application"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16,
                                                                                                              "ID_SessionLog"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Cookie",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Cookie"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@ACL", System.Data.
                                                                                                                        SqlDbType.
                                                                                                                        Image,
                                                                                                              0, "ACL"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter(
                                                                                                 "@LogLastAccess",
                                                                                                 System.Data.SqlDbType.
                                                                                                   DateTime, 8,
                                                                                                 "LogLastAccess"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@LogCreated",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                DateTime, 8,
                                                                                                              "LogCreated"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Machine",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Machine"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Account",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                NVarChar, 0,
                                                                                                              "Account"),
                                                                                                 new System.Data.SqlClient.
                                                                                                 SqlParameter("@Original_ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                SqlDbType.
                                                                                                                UniqueIdentifier,
                                                                                                              16,
                                                                                                              System.Data.
                                                                                                                ParameterDirection.
                                                                                                                Input,
                                                                                                              false, 0, 0,
                                                                                                              "ID_SessionLog",
                                                                                                              System.Data.
                                                                                                                DataRowVersion.
                                                                                                                Original,
                                                                                                              null)});
      //
      // daSecurityObjectPermissionByID_User
      //
      this.daSecurityObjectPermissionByID_User.SelectCommand = this.cmdSecurityObjectPermissionByID_UserSelect;
      this.daSecurityObjectPermissionByID_User.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                                  new System.Data.Common.DataTableMapping(
                                                                                                                  "Table",
                                                                                                                  "GO_Role2SecurityObject",
                                                                                                                  new System.
                                                                                                                    Data.
                                                                                                                    Common.
                                                                                                                    DataColumnMapping
                                                                                                                    [] {
                                                                                                                         new System.Data.
                                                                                                                           Common.
                                                                                                                           DataColumnMapping(
                                                                                                                           "ID_SecurityObject",
                                                                                                                           "ID_SecurityObject"),
                                                                                                                         new System.Data.
                                                                                                                           Common.
                                                                                                                           DataColumnMapping(
                                                                                                                           "SecurityObjectName",
                                                                                                                           "SecurityObjectName"),
                                                                                                                         new System.Data.
                                                                                                                           Common.
                                                                                                                           DataColumnMapping(
                                                                                                                           "Permission",
                                                                                                                           "Permission")})
                                                                                                                });
      //
      // cmdSecurityObjectPermissionByID_UserSelect
      //
      this.cmdSecurityObjectPermissionByID_UserSelect.CommandText =
        "SELECT        so.ID_SecurityObject, so.Name AS SecurityObjectName, r2f.Flags AS" +
          " Permission, so.Flags AS Flags\r\n    FROM        GO_SecurityObject AS so INNER J" +
          "OIN\r\n                    GO_Functionality2SO AS f2so ON so.ID_SecurityObject " +
          "= f2so.ID_SecurityObject INNER JOIN\r\n                    GO_Functionality AS f" +
          " ON f2so.ID_Functionality = f.ID_Functionality INNER JOIN\r\n                    " +
          "GO_Role2Functionality AS r2f ON f.ID_Functionality = r2f.ID_Functionality INNER J" +
          "OIN\r\n                    GO_Role AS r ON r2f.ID_Role = r.ID_Role INNER JOIN\r\n  " +
          "                  GO_User2Role AS u2r ON r.ID_Role = u2r.ID_Role\r\n    WHERE      " +
          " (so.Active = 1) AND (f2so.Active = 1) AND (f.Active = 1) AND (r2f.Active = 1) \r\n " +
          "                   AND (r.Active = 1) AND (u2r.Active = 1)\r\n                  " +
          "  AND (u2r.ID_User = @ID_User) \r\n                    AND (f.ID_Application =" +
          " @ID_Application) AND (r.ID_Application = @ID_Application)";
      this.cmdSecurityObjectPermissionByID_UserSelect.Connection = this.connection;
      this.cmdSecurityObjectPermissionByID_UserSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                                     new System.Data.
                                                                                                                     SqlClient.
                                                                                                                     SqlParameter(
                                                                                                                     "@ID_User",
                                                                                                                     System.
                                                                                                                       Data.
                                                                                                                       SqlDbType.
                                                                                                                       UniqueIdentifier,
                                                                                                                     16,
                                                                                                                     "ID_User"),
                                                                                                                     new System.Data.
                                                                                                                     SqlClient.
                                                                                                                     SqlParameter(
                                                                                                                     "@ID_Application",
                                                                                                                     System.
                                                                                                                       Data.
                                                                                                                       SqlDbType.
                                                                                                                       UniqueIdentifier,
                                                                                                                     16,
                                                                                                                     "ID_Application")});
      //
      // daLogIn
      //
      this.daLogIn.SelectCommand = this.cmdLogInSelect;
      this.daLogIn.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                      new System.Data.Common.DataTableMapping(
                                                                                      "Table", "GO_User",
                                                                                      new System.Data.Common.
                                                                                        DataColumnMapping[] {
                                                                                                              new System.Data.
                                                                                                                Common.
                                                                                                                DataColumnMapping(
                                                                                                                "ID_User",
                                                                                                                "ID_User"),
                                                                                                              new System.Data.
                                                                                                                Common.
                                                                                                                DataColumnMapping(
                                                                                                                "Username",
                                                                                                                "Username"),
                                                                                                              new System.Data.
                                                                                                                Common.
                                                                                                                DataColumnMapping(
                                                                                                                "Password",
                                                                                                                "Password"),
                                                                                                              new System.Data.
                                                                                                                Common.
                                                                                                                DataColumnMapping(
                                                                                                                "Active",
                                                                                                                "Active")})
                                                                                    });
      //
      // cmdLogInSelect
      //
      this.cmdLogInSelect.CommandText = String.Format(System.Globalization.CultureInfo.InvariantCulture,
        "SELECT ID_User, FirstName, LastName, Username, Email, Description, Settings, Flags " +
          "\r\n    FROM GO_User \r\n    WHERE ((Flags & {1} <> {1}) AND (Active = 1) AND (Flags" +
          " & {0} <> {0}) AND (ID_User <> 'ffffffff-ffff-ffff-ffff-ffffffffffff') AND (Passw" +
          "ord = @Password) AND (Username = @Username)) \r\n    OR ((Flags & {1} = {1}) AND (A" +
          "ctive = 1) AND (Flags & {0} <> {0}) AND (ID_User <> 'ffffffff-ffff-ffff-ffff-ffff" +
          "ffffffff') AND (UPPER(Username) = UPPER(@Username))) ",
        new object[] {16.ToString(System.Globalization.CultureInfo.InvariantCulture),
          4.ToString(System.Globalization.CultureInfo.InvariantCulture)});
      this.cmdLogInSelect.Connection = this.connection;
      this.cmdLogInSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                          new System.Data.SqlClient.SqlParameter(
                                                                                          "@Password",
                                                                                          System.Data.SqlDbType.NVarChar,
                                                                                          128, "Password"),
                                                                                          new System.Data.SqlClient.SqlParameter(
                                                                                          "@Username",
                                                                                          System.Data.SqlDbType.NVarChar,
                                                                                          128, "Username")});
      //
      // daCaseInsensitiveLogIn
      //
      this.daCaseInsensitiveLogIn.SelectCommand = this.cmdCaseInsensitiveLogInSelect;
      this.daCaseInsensitiveLogIn.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                     new System.Data.Common.
                                                                                                     DataTableMapping("Table",
                                                                                                                      "GO_User",
                                                                                                                      new System.
                                                                                                                        Data.Common.
                                                                                                                        DataColumnMapping
                                                                                                                        [] {
                                                                                                                             new System.
                                                                                                                               Data.
                                                                                                                               Common.
                                                                                                                               DataColumnMapping(
                                                                                                                               "ID_User",
                                                                                                                               "ID_User"),
                                                                                                                             new System.
                                                                                                                               Data.
                                                                                                                               Common.
                                                                                                                               DataColumnMapping(
                                                                                                                               "Username",
                                                                                                                               "Username"),
                                                                                                                             new System.
                                                                                                                               Data.
                                                                                                                               Common.
                                                                                                                               DataColumnMapping(
                                                                                                                               "Password",
                                                                                                                               "Password"),
                                                                                                                             new System.
                                                                                                                               Data.
                                                                                                                               Common.
                                                                                                                               DataColumnMapping(
                                                                                                                               "Active",
                                                                                                                               "Active")})
                                                                                                   });
      //
      // cmdCaseInsensitiveLogInSelect
      //
      this.cmdCaseInsensitiveLogInSelect.CommandText = String.Format(System.Globalization.CultureInfo.InvariantCulture,
        "SELECT ID_User, FirstName, LastName, Username, Email, Description, Settings, Flags " +
          "\r\n    FROM GO_User \r\n    WHERE ((Flags & {1} <> {1}) AND (Active = 1) AND (Passwor" +
          "d = @Password) AND (UPPER(Username) = UPPER(@Username)) AND (Flags & {0} <> {0}) " +
          "AND (ID_User <> 'ffffffff-ffff-ffff-ffff-ffffffffffff'))\r\n    OR ((Flags & {1} = {1}" +
          ") AND (Active = 1) AND (UPPER(Username) = UPPER(@Username)) AND (Flags & {0} <> {0}" +
          ") AND (ID_User <> 'ffffffff-ffff-ffff-ffff-ffffffffffff'))",
        new object[] {16.ToString(System.Globalization.CultureInfo.InvariantCulture),
          4.ToString(System.Globalization.CultureInfo.InvariantCulture)});
      this.cmdCaseInsensitiveLogInSelect.Connection = this.connection;
      this.cmdCaseInsensitiveLogInSelect.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                        new System.Data.SqlClient.
                                                                                                        SqlParameter(
                                                                                                        "@Password",
                                                                                                        System.Data.SqlDbType.
                                                                                                          NVarChar, 128,
                                                                                                        "Password"),
                                                                                                        new System.Data.SqlClient.
                                                                                                        SqlParameter(
                                                                                                        "@Username",
                                                                                                        System.Data.SqlDbType.
                                                                                                          NVarChar, 128,
                                                                                                        "Username")});
      //
      // daAnonymusLogIn
      //
      this.daAnonymusLogIn.SelectCommand = this.cmdAnonymusLogInSelect;
      this.daAnonymusLogIn.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                             new System.Data.Common.DataTableMapping(
                                                                                             "Table", "GO_User",
                                                                                             new System.Data.Common.
                                                                                               DataColumnMapping[] {
                                                                                                                     new System.Data.Common.
                                                                                                                       DataColumnMapping(
                                                                                                                       "ID_User",
                                                                                                                       "ID_User"),
                                                                                                                     new System.Data.Common.
                                                                                                                       DataColumnMapping(
                                                                                                                       "Username",
                                                                                                                       "Username"),
                                                                                                                     new System.Data.Common.
                                                                                                                       DataColumnMapping(
                                                                                                                       "Password",
                                                                                                                       "Password"),
                                                                                                                     new System.Data.Common.
                                                                                                                       DataColumnMapping(
                                                                                                                       "Active",
                                                                                                                       "Active")})
                                                                                           });
      //
      // cmdAnonymusLogInSelect
      //
      this.cmdAnonymusLogInSelect.CommandText = String.Format(System.Globalization.CultureInfo.InvariantCulture,
        "SELECT ID_User, FirstName, LastName, Username, Email, Description, Settings, Flags " +
          "\r\n    FROM GO_User \r\n    WHERE (Active = 1) AND (Flags & {0} = {0}) AND (ID_User = 'f" +
          "fffffff-ffff-ffff-ffff-ffffffffffff')",
        new object[] {16.ToString(System.Globalization.CultureInfo.InvariantCulture)});
      this.cmdAnonymusLogInSelect.Connection = this.connection;
      //
      // daSecurityObjectPermissionAll
      //
      this.daSecurityObjectPermissionAll.SelectCommand = this.cmdSecurityObjectPermissionAllSelect;
      this.daSecurityObjectPermissionAll.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                            new System.Data.Common.DataTableMapping(
                                                                                                            "Table",
                                                                                                            "GO_SecurityObject",
                                                                                                            new System.Data.
                                                                                                              Common.
                                                                                                              DataColumnMapping
                                                                                                              [] {
                                                                                                                   new System.Data.
                                                                                                                     Common.
                                                                                                                     DataColumnMapping(
                                                                                                                     "ID_SecurityObject",
                                                                                                                     "ID_SecurityObject"),
                                                                                                                   new System.Data.
                                                                                                                     Common.
                                                                                                                     DataColumnMapping(
                                                                                                                     "SecurityObjectName",
                                                                                                                     "SecurityObjectName")})
                                                                                                          });
      //
      // cmdSecurityObjectPermissionAllSelect
      //
      this.cmdSecurityObjectPermissionAllSelect.CommandText =
        "SELECT    ID_SecurityObject, Name AS SecurityObjectName, 0 AS Permission, Flags\r\n" +
          "    FROM    dbo.GO_SecurityObject\r\n    WHERE   (Active = 1)";
      this.cmdSecurityObjectPermissionAllSelect.Connection = this.connection;
      //
      // daGO_SessionLogByID_User
      //
      this.daGO_SessionLogByID_User.DeleteCommand = this.cmdGO_SessionLogByID_UserDelete;
      //
      // cmdGO_SessionLogByID_UserDelete
      //
      this.cmdGO_SessionLogByID_UserDelete.CommandText =
        "UPDATE GO_SessionLog \r\n    SET Active = 0, \r\n        LastChanged = GetDate() \r\n   " +
          " WHERE (ID_User = @ID_User) AND (ID_Application = @ID_Application) AND (Active = 1)";
      this.cmdGO_SessionLogByID_UserDelete.Connection = this.connection;
      this.cmdGO_SessionLogByID_UserDelete.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                          new System.Data.
                                                                                                          SqlClient.SqlParameter(
                                                                                                          "@ID_User",
                                                                                                          System.Data.
                                                                                                            SqlDbType.
                                                                                                            UniqueIdentifier,
                                                                                                          16,
                                                                                                          System.Data.
                                                                                                            ParameterDirection.
                                                                                                            Input, false, 0, 0,
                                                                                                          "ID_User",
                                                                                                          System.Data.
                                                                                                            DataRowVersion.Original,
                                                                                                          null),
                                                                                                          new System.Data.
                                                                                                          SqlClient.SqlParameter(
                                                                                                          "@ID_Application",
                                                                                                          System.Data.
                                                                                                            SqlDbType.
                                                                                                            UniqueIdentifier,
                                                                                                          16,
                                                                                                          System.Data.
                                                                                                            ParameterDirection.
                                                                                                            Input, false, 0, 0,
                                                                                                          "ID_Application",
                                                                                                          System.Data.
                                                                                                            DataRowVersion.
                                                                                                            Original, null)});
      //
      // cmdID_ApplicationSelectByName
      //
      this.cmdID_ApplicationSelectByName.CommandText =
        "SELECT ID_Application\r\n    FROM GO_Application\r\n    WHERE (Name = @Name) AND (Active =" +
          " 1)\r\n        AND Name IN\r\n        (SELECT Name\r\n            FROM GO_Application\r\n    " +
          "        WHERE (Name = @Name) AND (Active = 1)\r\n            GROUP BY Name\r\n         " +
          "   HAVING COUNT(*)<2)";
      this.cmdID_ApplicationSelectByName.Connection = this.connection;
      this.cmdID_ApplicationSelectByName.Parameters.AddRange(new System.Data.SqlClient.SqlParameter[] {
                                                                                                        new System.Data.
                                                                                                        SqlClient.SqlParameter(
                                                                                                        "@Name",
                                                                                                        System.Data.SqlDbType.
                                                                                                          NVarChar, 0,
                                                                                                        "Name")});
    }

    #region Methods

    /// <summary>
    /// Logs on with username and password and returns only non anonymous accounts (Flags &amp; 16 == 0)
    /// </summary>
    public int LogOn(string userName, string password, DSSession.GO_UserDataTable dataTable,
                     IDbTransaction transaction)
    {
      // The query accepts two kinds of row. If flag {1} (4) is clear, the username must match
      // exactly and the password must match. If it is set, only the upper-cased usernames are
      // compared and the password is ignored. Both branches require Active = 1, flag 16 clear and
      // an id other than the all-f GUID. The result is the row count Fill reports.
      SetTransaction(this.daLogIn.SelectCommand, transaction, this.connection);

      daLogIn.SelectCommand.Parameters["@Username"].Value = userName;
      daLogIn.SelectCommand.Parameters["@Password"].Value = password;

      return this.daLogIn.Fill(dataTable);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int CaseInsensitiveLogOn(string userName, string password,
                                    DSSession.GO_UserDataTable dataTable,
                                    IDbTransaction transaction)
    {
      // Unlike LogOn, the password branch also compares upper-cased usernames, so 'Admin' and
      // 'ADMIN' both match. The flag-4 branch still ignores the password.
      SetTransaction(this.daCaseInsensitiveLogIn.SelectCommand, transaction, this.connection);

      daCaseInsensitiveLogIn.SelectCommand.Parameters["@Username"].Value = userName;
      daCaseInsensitiveLogIn.SelectCommand.Parameters["@Password"].Value = password;

      return this.daCaseInsensitiveLogIn.Fill(dataTable);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public int AnonymousLogOn(DSSession.GO_UserDataTable dataTable, IDbTransaction transaction)
    {
      // Has no parameters: only the active all-f row, and only when its Flags has bit 16 set, can
      // match; otherwise Fill returns 0.
      SetTransaction(this.daAnonymusLogIn.SelectCommand, transaction, this.connection);

      return this.daAnonymusLogIn.Fill(dataTable);
    }

    /// <summary>
    /// Returns all functionalities of an application
    /// </summary>
    public int SelectAllFunctionalities(Guid applicationId, DSSession.FunctionalityPermissionDataTable output,
                                        IDbTransaction transaction)
    {
      // Permission comes back as a constant 0 because no user is involved; only active
      // functionalities of the application are listed.
      SetTransaction(this.daGO_Functionality, transaction, this.connection);

      this.cmdGO_FunctioanlitySelect.Parameters["@ID_Application"].Value = applicationId;
      return this.daGO_Functionality.Fill(output);
    }

    /// <summary>
    /// Returns functinalities with their permission of application by user account.
    /// </summary>
    public int SelectFunctionalities(Guid userId, Guid applicationId, DSSession.FunctionalityPermissionDataTable output,
                                     IDbTransaction transaction)
    {
      // All four joined tables must be active, and both the role and the functionality must belong
      // to applicationId. A functionality granted through two roles yields two rows, each carrying
      // its role's Flags as Permission.
      SetTransaction(this.daGO_FunctionalityByID_User, transaction, this.connection);

      this.cmdGO_FunctioanlitySelectByID_User.Parameters["@ID_Application"].Value = applicationId;
      this.cmdGO_FunctioanlitySelectByID_User.Parameters["@ID_User"].Value = userId;

      return this.daGO_FunctionalityByID_User.Fill(output);
    }

    /// <summary>
    /// Updates session log.
    /// </summary>
    public int UpdateSessionLog(DSSession.GO_SessionLogDataTable input, IDbTransaction transaction)
    {
      // Added rows go to the INSERT, Modified rows to the UPDATE and Deleted rows to the
      // soft-delete UPDATE. The last two find the stored row by the Original version of
      // ID_SessionLog.
      SetTransaction(this.daGO_SessionLog, transaction, this.connection);
      return this.daGO_SessionLog.Update(input);
    }

    /// <summary>
    /// Returns a session log.
    /// </summary>
    public int SelectSessionLog(Guid sessionLogId, DSSession.GO_SessionLogDataTable output, IDbTransaction transaction)
    {
      // Soft-deleted logs are filtered out by Active = 1, so an ended session fills 0 rows.
      SetTransaction(this.daGO_SessionLog, transaction, this.connection);

      this.daGO_SessionLog.SelectCommand.Parameters["@ID_SessionLog"].Value = sessionLogId;
      return this.daGO_SessionLog.Fill(output);
    }

    /// <summary>
    /// Returns security objects with their permission of application by user account.
    /// </summary>
    public int SelectSecurityObjectPermission(Guid applicationId, Guid userId, DSSession.SecurityObjectPermissionDataTable output, IDbTransaction transaction)
    {
      // Permission is the role-to-functionality Flags, so an object reached through several
      // functionalities or roles appears once per path.
      SetTransaction(this.daSecurityObjectPermissionByID_User, transaction, this.connection);

      this.cmdSecurityObjectPermissionByID_UserSelect.Parameters["@ID_User"].Value = userId;
      this.cmdSecurityObjectPermissionByID_UserSelect.Parameters["@ID_Application"].Value = applicationId;
      return this.daSecurityObjectPermissionByID_User.Fill(output);
    }

    public int SelectAllSecurityObjects(DSSession.SecurityObjectPermissionDataTable output, IDbTransaction transaction)
    {
      // Lists every active security object with Permission fixed at 0, whatever the user or
      // application.
      SetTransaction(this.daSecurityObjectPermissionAll, transaction, this.connection);

      return this.daSecurityObjectPermissionAll.Fill(output);
    }
    
    public int KillUserSessions(Guid idUser, Guid idApplication, IDbTransaction transaction)
    {
      // Only this adapter's DeleteCommand is run, directly. It marks every active session of the
      // user in that application inactive and returns how many were ended, 0 if none.
      SetTransaction(this.daGO_SessionLogByID_User, transaction, this.connection);

      daGO_SessionLogByID_User.DeleteCommand.Parameters["@ID_User"].Value = idUser;
      daGO_SessionLogByID_User.DeleteCommand.Parameters["@ID_Application"].Value = idApplication;
      return this.daGO_SessionLogByID_User.DeleteCommand.ExecuteNonQuery();
    }

    public Guid GetApplicationId(string applicationName, IDbTransaction transaction)
    {
      // The subquery keeps the name only when fewer than two active applications share it, so a
      // duplicated name returns no row, just as an unknown name does.
      SetTransaction(this.cmdID_ApplicationSelectByName, transaction, this.connection);
      this.cmdID_ApplicationSelectByName.Parameters["@Name"].Value = applicationName;
      return ExecuteScalar<Guid>(this.cmdID_ApplicationSelectByName);
    }
    #endregion

    #region protected virtual methods

    protected override IDbConnection Connection
    {
      get { return connection; }
    }

    protected override IDbTransaction CreateTransaction(IsolationLevel isolationLevel)
    {
      // Opens the shared connection only if it is not already open; it stays open after the
      // transaction is returned.
      if (connection.State != ConnectionState.Open)
      {
        connection.Open();
      }

      return connection.BeginTransaction(isolationLevel);
    }

    #endregion
  }
}
