/*
 * Maps code 23502 to one fixed localized not-null description marked UnhandledError, reading
 * nothing from the failing statement.
 */
using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  internal class InsertingNullsProhibited : ISqlErrorType
  {
    #region ISqlErrorType Members

    public const string ErrorCode = "23502";

    public SqlError HandleError()
    {
      return new SqlError
      {
        ErrorCode = ErrorCode,
        Description = Language.GetLang("LANG_ERROR_INSERTING_NOT_NULL_VALUE"),
        ErrorType = SqlErrorType.UnhandledError
      };
    }

    #endregion
  }
}
