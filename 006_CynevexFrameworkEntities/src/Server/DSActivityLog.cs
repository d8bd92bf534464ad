using System;
using System.Data;

namespace Cynevex.Framework.Entities.Server
{
    /// <summary>
    /// Typed data set of the activity log.
    /// </summary>
    public class DSActivityLog : DataSet
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DSActivityLog"/> class.
        /// </summary>
        public DSActivityLog()
        {
            DataSetName = "DSActivityLog";
            GO_ActivityLog = new GO_ActivityLogDataTable();
            Tables.Add(GO_ActivityLog);
        }

        public GO_ActivityLogDataTable GO_ActivityLog { get; private set; }

        /// <summary>
        /// Activity log records.
        /// </summary>
        public class GO_ActivityLogDataTable : TypedDataTable<GO_ActivityLogRow>
        {
            public GO_ActivityLogDataTable()
                : base("GO_ActivityLog", builder => new GO_ActivityLogRow(builder),
                    Tuple.Create("ID_ActivityLog", typeof(Guid)),
                    Tuple.Create("ID_SessionLog", typeof(Guid)),
                    Tuple.Create("ID_SecurityObject", typeof(Guid)),
                    Tuple.Create("LogDate", typeof(DateTime)),
                    Tuple.Create("LogType", typeof(int)),
                    Tuple.Create("LogDescription", typeof(string)))
            {
            }

            /// <summary>
            /// Adds a record with the specified values.
            /// </summary>
            public GO_ActivityLogRow AddGO_ActivityLogRow(Guid idActivityLog, Guid idSessionLog, Guid idSecurityObject, DateTime logDate, int logType, string logDescription)
            {
                return (GO_ActivityLogRow)Rows.Add(idActivityLog, idSessionLog, idSecurityObject, logDate, logType, logDescription);
            }
        }

        public class GO_ActivityLogRow : DataRow
        {
            internal GO_ActivityLogRow(DataRowBuilder builder)
                : base(builder)
            {
            }
        }
    }
}
