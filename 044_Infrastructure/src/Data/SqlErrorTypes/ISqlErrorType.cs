/*
 * Error kind that builds its own SqlError through a parameterless HandleError.
 */
namespace Infrastructure.Data.SqlErrorTypes
{
    public interface ISqlErrorType
    {
        SqlError HandleError();
    }
}
