using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using Microsoft.SqlServer.Server;

namespace Cynevex.Framework.DataAccess.Entity.TableTypes
{
    /// <summary>
    /// This collection type maps to the type "StringParameterType" in SQL.  It is an in-memory collection of strings
    /// that, when passed as a command parameter, is mapped into a user-defined table type (UDT).
    /// </summary>
    public class StringParameterTypeSqlCollection : Collection<string>, IEnumerable<SqlDataRecord>
    {
        /// <summary>
        /// Empty collection for callers that add items later; an empty table parameter is still
        /// sent as rows of nothing.
        /// </summary>
        public StringParameterTypeSqlCollection()
        {
        }
        /// <summary>
        /// Wraps the given list rather than copying it, so later changes to that list show through.
        /// </summary>
        public StringParameterTypeSqlCollection(IList<string> list)
            : base(list)
        {
        }

        IEnumerator<SqlDataRecord> IEnumerable<SqlDataRecord>.GetEnumerator()
        {
            SqlMetaData[] metaData = new SqlMetaData[1];
            // The column is NVarChar 255; longer strings are rejected or cut by the client when
            // the record is set.
            metaData[0] = new SqlMetaData("Value", SqlDbType.NVarChar, 255);

            // One record is reused for every row, so each yielded row is only valid until the next
            // is read.
            SqlDataRecord record = new SqlDataRecord(metaData);

            foreach (string item in this)
            {
                record.SetString(0, item);
                yield return record;
            }
        }
    }
}
