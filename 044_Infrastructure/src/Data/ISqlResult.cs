/*
 * Base result: a Success flag plus the DbException kept as Error.
 */
using System.Data.Common;

namespace Infrastructure.Data
{
    public interface ISqlResult
    {
        bool Success { get; }

        DbException Error { get; }
    }
}
