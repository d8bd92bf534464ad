/*
 * Wraps a list of strings so it can be sent as a SQL Server table-valued parameter. Read as
 * strings it acts like any Collection. Read through IEnumerable<SqlDataRecord> it yields one row
 * per item, in list order, with a single NVarChar(255) column named Value.
 */
namespace Cynevex.Framework.DataAccess.TableTypes
{
    // <summary>
    // Represents an input parameter collection to be used with SQL Server SDK.
    // </summary>
    // <remarks>
    // <para>See http://msdn.microsoft.com/en-us/library/bb675163.aspx</para>
    // </remarks>
    public class StringParameterCollection : System.Collections.ObjectModel.Collection<string>, System.Collections.Generic.IEnumerable<Microsoft.SqlServer.Server.SqlDataRecord> 
    { 
        public StringParameterCollection()
        {
        }

        public StringParameterCollection(System.Collections.Generic.IList<string> list)
            : base(list)
        {
        }

        #region IEnumerable<SqlDataRecord> Members

        /// <summary>
        /// Reached only through an IEnumerable&lt;SqlDataRecord&gt; reference, because the public
        /// enumerator still yields strings.
        /// </summary>
        System.Collections.Generic.IEnumerator<Microsoft.SqlServer.Server.SqlDataRecord> System.Collections.Generic.IEnumerable<Microsoft.SqlServer.Server.SqlDataRecord>.GetEnumerator()
        {
            Microsoft.SqlServer.Server.SqlDataRecord record = new Microsoft.SqlServer.Server.SqlDataRecord(
                                        new Microsoft.SqlServer.Server.SqlMetaData("Value", System.Data.SqlDbType.NVarChar, 255));

            foreach (string value in this)
            {
                record.SetString(0, value);
                // The same record is handed back each time with its value overwritten, so each row
                // must be read before moving on.
                yield return record;
            }
        }

        #endregion
    }
}
