/*
 * Wraps a list of Guids so it can be sent as a SQL Server table-valued parameter. Read as Guids it
 * acts like any Collection. Read through IEnumerable<SqlDataRecord> it yields one row per item, in
 * list order, with a single UniqueIdentifier column named Value. An empty collection yields no
 * rows.
 */
namespace Cynevex.Framework.DataAccess.TableTypes
{
    // <summary>
    // Represents an input parameter collection to be used with SQL Server SDK.
    // </summary>
    // <remarks>
    // <para>See http://msdn.microsoft.com/en-us/library/bb675163.aspx</para>
    // </remarks>
    public class UniqueIdentifierParameterCollection : System.Collections.ObjectModel.Collection<System.Guid>, System.Collections.Generic.IEnumerable<Microsoft.SqlServer.Server.SqlDataRecord> 
    { 
        public UniqueIdentifierParameterCollection()
        {
        }

        public UniqueIdentifierParameterCollection(System.Collections.Generic.IList<System.Guid> list)
            : base(list)
        {
        }

        #region IEnumerable<SqlDataRecord> Members

        /// <summary>
        /// Reached only through an IEnumerable&lt;SqlDataRecord&gt; reference, because the public
        /// enumerator still yields Guids.
        /// </summary>
        System.Collections.Generic.IEnumerator<Microsoft.SqlServer.Server.SqlDataRecord> System.Collections.Generic.IEnumerable<Microsoft.SqlServer.Server.SqlDataRecord>.GetEnumerator()
        {
            Microsoft.SqlServer.Server.SqlDataRecord record = new Microsoft.SqlServer.Server.SqlDataRecord(
                                        new Microsoft.SqlServer.Server.SqlMetaData("Value", System.Data.SqlDbType.UniqueIdentifier));

            foreach (System.Guid value in this)
            {
                record.SetGuid(0, value);
                // One record is reused for all rows, so each must be consumed before the next is
                // produced.
                yield return record;
            }
        }

        #endregion
    }
}
