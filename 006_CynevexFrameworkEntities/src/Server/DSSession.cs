using System;
using System.Data;

namespace Cynevex.Framework.Entities.Server
{
    /// <summary>
    /// Typed data set of the session data: users, session logs and the permissions of security
    /// objects and functionalities.
    /// </summary>
    public class DSSession : DataSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DSSession"/> class.
        /// </summary>
        public DSSession()
        {
            DataSetName = "DSSession";
            GO_User = new GO_UserDataTable();
            GO_SessionLog = new GO_SessionLogDataTable();
            SecurityObjectPermission = new SecurityObjectPermissionDataTable();
            FunctionalityPermission = new FunctionalityPermissionDataTable();
            Tables.AddRange(new DataTable[] { GO_User, GO_SessionLog, SecurityObjectPermission, FunctionalityPermission });
        }

        public GO_UserDataTable GO_User { get; private set; }

        public GO_SessionLogDataTable GO_SessionLog { get; private set; }

        public SecurityObjectPermissionDataTable SecurityObjectPermission { get; private set; }

        public FunctionalityPermissionDataTable FunctionalityPermission { get; private set; }

        /// <summary>
        /// Users found by a log on.
        /// </summary>
        public class GO_UserDataTable : TypedDataTable<GO_UserRow>
        {
            public GO_UserDataTable()
                : base("GO_User", builder => new GO_UserRow(builder),
                    Tuple.Create("ID_User", typeof(Guid)),
                    Tuple.Create("FirstName", typeof(string)),
                    Tuple.Create("LastName", typeof(string)),
                    Tuple.Create("Username", typeof(string)),
                    Tuple.Create("Email", typeof(string)),
                    Tuple.Create("Description", typeof(string)),
                    Tuple.Create("Flags", typeof(int)))
            {
            }
        }

        public class GO_UserRow : DataRow
        {
            internal GO_UserRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public Guid ID_User { get { return (Guid)this["ID_User"]; } }

            public string FirstName { get { return (string)this["FirstName"]; } }

            public string LastName { get { return (string)this["LastName"]; } }

            public string Username { get { return (string)this["Username"]; } }

            public string Email { get { return (string)this["Email"]; } }

            public string Description { get { return (string)this["Description"]; } }

            public int Flags { get { return (int)this["Flags"]; } }

            public bool IsEmailNull()
            {
                return IsNull("Email");
            }

            public bool IsDescriptionNull()
            {
                return IsNull("Description");
            }
        }

        /// <summary>
        /// Session log records.
        /// </summary>
        public class GO_SessionLogDataTable : TypedDataTable<GO_SessionLogRow>
        {
            public GO_SessionLogDataTable()
                : base("GO_SessionLog", builder => new GO_SessionLogRow(builder),
                    Tuple.Create("ID_SessionLog", typeof(Guid)),
                    Tuple.Create("ID_User", typeof(Guid)),
                    Tuple.Create("ID_Application", typeof(Guid)),
                    Tuple.Create("Cookie", typeof(string)),
                    Tuple.Create("ACL", typeof(byte[])),
                    Tuple.Create("LogLastAccess", typeof(DateTime)),
                    Tuple.Create("LogCreated", typeof(DateTime)),
                    Tuple.Create("Machine", typeof(string)),
                    Tuple.Create("Account", typeof(string)))
            {
            }

            public GO_SessionLogRow NewGO_SessionLogRow()
            {
                return (GO_SessionLogRow)NewRow();
            }

            public void AddGO_SessionLogRow(GO_SessionLogRow row)
            {
                Rows.Add(row);
            }
        }

        public class GO_SessionLogRow : DataRow
        {
            internal GO_SessionLogRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public Guid ID_SessionLog { get { return (Guid)this["ID_SessionLog"]; } set { this["ID_SessionLog"] = value; } }

            public Guid ID_User { get { return (Guid)this["ID_User"]; } set { this["ID_User"] = value; } }

            public Guid ID_Application { get { return (Guid)this["ID_Application"]; } set { this["ID_Application"] = value; } }

            public string Cookie { get { return (string)this["Cookie"]; } set { this["Cookie"] = value; } }

            public byte[] ACL { get { return (byte[])this["ACL"]; } set { this["ACL"] = value; } }

            public DateTime LogLastAccess { get { return (DateTime)this["LogLastAccess"]; } set { this["LogLastAccess"] = value; } }

            public DateTime LogCreated { get { return (DateTime)this["LogCreated"]; } set { this["LogCreated"] = value; } }

            public string Machine { get { return (string)this["Machine"]; } set { this["Machine"] = value; } }

            public string Account { get { return (string)this["Account"]; } set { this["Account"] = value; } }
        }

        /// <summary>
        /// Security objects with the permission a user has on them.
        /// </summary>
        public class SecurityObjectPermissionDataTable : TypedDataTable<SecurityObjectPermissionRow>
        {
            public SecurityObjectPermissionDataTable()
                : base("SecurityObjectPermission", builder => new SecurityObjectPermissionRow(builder),
                    Tuple.Create("ID_SecurityObject", typeof(Guid)),
                    Tuple.Create("SecurityObjectName", typeof(string)),
                    Tuple.Create("Permission", typeof(int)),
                    Tuple.Create("Flags", typeof(int)))
            {
            }
        }

        public class SecurityObjectPermissionRow : DataRow
        {
            internal SecurityObjectPermissionRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public Guid ID_SecurityObject { get { return (Guid)this["ID_SecurityObject"]; } }

            public string SecurityObjectName { get { return (string)this["SecurityObjectName"]; } }

            public int Permission { get { return (int)this["Permission"]; } }

            public int Flags { get { return (int)this["Flags"]; } }
        }

        /// <summary>
        /// Functionalities with the permission a user has on them.
        /// </summary>
        public class FunctionalityPermissionDataTable : TypedDataTable<FunctionalityPermissionRow>
        {
            public FunctionalityPermissionDataTable()
                : base("FunctionalityPermission", builder => new FunctionalityPermissionRow(builder),
                    Tuple.Create("Name", typeof(string)),
                    Tuple.Create("Permission", typeof(int)))
            {
            }
        }

        public class FunctionalityPermissionRow : DataRow
        {
            internal FunctionalityPermissionRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            public string Name { get { return (string)this["Name"]; } }

            public int Permission { get { return (int)this["Permission"]; } }
        }
    }
}
