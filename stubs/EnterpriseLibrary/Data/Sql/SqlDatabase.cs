// Stand-in for Enterprise Library's Data Access block (not served by any registry here): the SQL
// Server database, over System.Data.SqlClient.
namespace Microsoft.Practices.EnterpriseLibrary.Data.Sql
{
    using System.Data.SqlClient;

    /// <summary>
    /// A SQL Server database.
    /// </summary>
    public class SqlDatabase : Database
    {
        public SqlDatabase(string connectionString)
            : base(connectionString, SqlClientFactory.Instance)
        {
        }
    }
}
