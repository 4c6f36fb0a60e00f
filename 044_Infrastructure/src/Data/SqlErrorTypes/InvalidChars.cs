/*
 * Maps code 22P05 to one fixed localized invalid-characters description of type CustomError,
 * ignoring the error's details.
 */
using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  internal class InvalidChars : ISqlErrorType
  {
    public const string ErrorCode = "22P05";
      public SqlError HandleError()
      {
        return new SqlError
        {
          ErrorCode = ErrorCode,
          Description = Language.GetLang("LANG_INVALID_CHARS"),
          ErrorType = SqlErrorType.CustomError
        };
      }
  }
}
