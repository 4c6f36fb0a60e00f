using Languages;
namespace Infrastructure.Data.SqlErrorTypes
{
  /// <summary>
  /// Handles SQLSTATE 42501, giving a specific message only when granting roles fails because admin
  /// option is missing.
  /// </summary>
  internal class PermissionDenied : ISqlErrorType
  {
    private readonly ISqlExceptionInfoProvider errorInfo;
    public const string ErrorCode = "42501";

    public PermissionDenied(ISqlExceptionInfoProvider errorInfo)
    {
      this.errorInfo = errorInfo;
    }

    public SqlError HandleError()
    {
      // Matches on the English server text, so a translated server message falls through to the
      // generic branch.
      if (errorInfo.BaseMessage.Contains("must have admin option on role"))
      {
        // This case is HandledError, so callers can show it as a normal refusal.
        return new SqlError
        {
          ErrorCode = ErrorCode,
          Description = Language.GetLang("LANG_NO_PERMISSION_TO_UPDATE_RESPONSIBILITY"),
          ErrorType = SqlErrorType.HandledError
        };
      }
      else
      {
        // Ignore this error. It happens munber-o-times when a function or procedure is called and the user does not have permissions to a system query
        // eg. pg_proc
        return new SqlError
        {
          ErrorCode = ErrorCode,
          Description = Language.GetLang("LANG_PERMISSION_TO_TABLE_DENIED"),
          ErrorType = SqlErrorType.UnhandledError
        };
      }
    }

  }
}
