namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Interface for record level security.
    /// </summary>
    public interface IRecordLevelSecurity
    {
        /// <summary>
        /// Gets fully qualified name of database object, which rows (gotten as second parameter in function) contains usernames/security pair role ids.
        /// </summary>
        string CheckEntitiesAccessFunction { get; }

        /// <summary>
        /// Gets type of container - security items that should be checked.
        /// </summary>
        string ContainerType { get; }
    }
}
