using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Microsoft.SqlServer.Server;

namespace Cynevex.Framework.DataAccess.Entity.TableTypes
{
    /// <summary>
    /// This collection type maps to the type "UniqueIdentifierParameterType" in SQL.  It is an in-memory collection of 
    /// unique identifiers that, when passed as a command parameter, is mapped into a user-defined table type (UDT).
    /// </summary>
    public class UniqueIdentifierParameterTypeSqlCollection : Collection<Guid>, IEnumerable<SqlDataRecord>
    {
        /// <summary>
        /// Empty collection for callers that add identifiers later.
        /// </summary>
        public UniqueIdentifierParameterTypeSqlCollection()
        {
        }
        /// <summary>
        /// Wraps the given list without copying, so edits to it are seen when rows are read.
        /// </summary>
        public UniqueIdentifierParameterTypeSqlCollection(IList<Guid> list)
            : base(list)
        {
        }

        IEnumerator<SqlDataRecord> IEnumerable<SqlDataRecord>.GetEnumerator()
        {
            SqlMetaData[] metaData = new SqlMetaData[1];
            // Column name and type must match the table type's single column declared on the
            // server.
            metaData[0] = new SqlMetaData("Value", SqlDbType.UniqueIdentifier);

            // A single reused record is filled and yielded per item, which the SQL client reads
            // before moving on.
            SqlDataRecord record = new SqlDataRecord(metaData);

            foreach (Guid item in this)
            {
                record.SetGuid(0, item);
                yield return record;
            }
        }
    }
}
