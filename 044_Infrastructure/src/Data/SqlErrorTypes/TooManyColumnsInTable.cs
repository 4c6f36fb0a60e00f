/*
 * Maps error code 54011 to a fixed localized SqlError of type CustomError, keeping no exception
 * details.
 */
using Languages;

namespace Infrastructure.Data.SqlErrorTypes
{
    internal class TooManyColumnsInTable : ISqlErrorType
    {
        public const string ErrorCode = "54011";
   
        public SqlError HandleError()
        {
            return new SqlError
            {
                ErrorCode = ErrorCode,
                Description = Language.GetLang("LANG_TOO_MANY_COLUMNS_IN_TABLE"),
                ErrorType = SqlErrorType.CustomError
            };
        }
    }
}
