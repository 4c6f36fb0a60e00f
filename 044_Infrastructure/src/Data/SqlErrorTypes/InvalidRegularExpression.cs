/*
 * Maps code 2201B to one fixed localized invalid-regular-expression description of type
 * CustomError; the error's own message is never read.
 */
using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  internal class InvalidRegularExpression : ISqlErrorType
  {
    public const string ErrorCode = "2201B";
      public SqlError HandleError()
      {
        return new SqlError
        {
          ErrorCode = ErrorCode,
          Description = Language.GetLang("LANG_INVALID_REGULAR_EXPRESSION"),
          ErrorType = SqlErrorType.CustomError
        };
      }
  }
}
