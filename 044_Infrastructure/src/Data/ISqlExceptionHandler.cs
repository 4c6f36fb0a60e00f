/*
 * Turns a provider DbException into the program's own SqlError value.
 */
using System.Data.Common;

namespace Infrastructure.Data
{
    public interface ISqlExceptionHandler
    {
        SqlError HandleException(DbException ex);
    }
}
