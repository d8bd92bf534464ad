/*
 * Names the SQL Server error numbers for a duplicate key in a unique index and a unique-constraint
 * violation.
 */
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.DataAccess
{
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "The option 'None' with the value of zero is not needed.")]
    enum SqlErrorCode : int
    {
        DuplicateKeyViolation = 2601,
        UniqueConstraintViolation = 2627,
    }
}
