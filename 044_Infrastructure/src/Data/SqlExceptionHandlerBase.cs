/*
 * Base class for turning a DbException into a SqlError. HandleException wraps the subclass's
 * DoHandleException so that a failure while handling still yields an unhandled SqlError instead of
 * an exception. CreateSqlError lets subclasses classify an error: it first checks timeout and
 * value-too-long cases by code or text, then looks up the SQLSTATE in a map of lazily built
 * error-type handlers. Codes that are not in the map fall back to UnknownError. Both the map and
 * the fallback are virtual.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Infrastructure.Data
{
    [LogCategory("SQLERROR")]
    public abstract class SqlExceptionHandlerBase : ISqlExceptionHandler
    {
        public SqlError HandleException(System.Data.Common.DbException dbEx)
        {
            try
            {
                // Whatever a subclass throws here, including from an error-type handler, is caught
                // below.
                return DoHandleException(dbEx);
            }
            catch (Exception handlerEx)
            {
                // This uses the provider's integer ErrorCode rather than a SQLSTATE string, and
                // the message keeps both the original and the handler's exception text.
                return new SqlError
                {
                    ErrorCode = dbEx.ErrorCode.ToString(),
                    ErrorType = SqlErrorType.UnhandledError,
                    ErrorMessage = new SqlErrorMessage(string.Format("Failed to handle db-error '{0}'. Exception: {1}", dbEx.Message, handlerEx.Message), dbEx.Message, handlerEx.Message)
                };
            }
        }

        protected abstract SqlError DoHandleException(System.Data.Common.DbException ex);

        protected SqlError CreateSqlError(ISqlExceptionInfoProvider errorInfo, ISqlExecuter executer)
        {
            // 57014 is the query-canceled state. The message-text test also catches timeouts
            // reported without that code. Both produce a handled error with an empty code.
            if (errorInfo.Code == "57014" || errorInfo.Message.Contains("A timeout has occured"))
            {
                return new SqlError
                {
                    ErrorCode = string.Empty,
                    ErrorMessage = new SqlErrorMessage(Languages.Language.GetLang("LANG_QUERY_TIMEOUT"), errorInfo.Message, errorInfo.ToString()),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // This text check runs before the code lookup, so it takes priority whatever code the
            // error carries.
            if (errorInfo.Message.Contains("value too long for type character"))
            {
                return new SqlError
                {
                    ErrorCode = string.Empty,
                    ErrorMessage = new SqlErrorMessage(Languages.Language.GetLang("LANG_VALUE_TO_LONG_ERROR")),
                    ErrorType = SqlErrorType.HandledError
                };
            }

            // A new map is built on each call. Because entries are Lazy, only the handler for the
            // matching code is ever constructed.
            var errorTypes = GetErrorTypes(errorInfo, executer);
            Lazy<SqlErrorTypes.ISqlErrorType> errorType;
            // Keys compare ordinally, so codes such as "22P05" must match exactly, including case.
            if(errorTypes.TryGetValue(errorInfo.Code,out errorType))
                return errorType.Value.HandleError();

            return UnknownError(errorInfo);
        }

        protected virtual SqlError UnknownError(ISqlExceptionInfoProvider errorInfo)
        {
            return new SqlError
            {
                ErrorCode = errorInfo.Code,
                ErrorType = SqlErrorType.UnhandledError,
                ErrorMessage = new SqlErrorMessage(errorInfo.Message)
            };
        }

        /// <summary>
        /// Subclasses can override this to add codes or replace handlers; the errorInfo and
        /// executer are captured by the lambdas.
        /// </summary>
        protected virtual System.Collections.Generic.IDictionary<string, Lazy<SqlErrorTypes.ISqlErrorType>> GetErrorTypes(ISqlExceptionInfoProvider errorInfo, ISqlExecuter executer)
        {
            return new System.Collections.Generic.Dictionary<string, Lazy<SqlErrorTypes.ISqlErrorType>>(StringComparer.Ordinal)
            {
                {"23505", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.DuplicateKeyViolation(errorInfo))},
                {SqlErrorTypes.CheckConstraintViolation.ErrorCode, new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.CheckConstraintViolation(errorInfo))},
                {"23503", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.ReferentialConstraintViolation(errorInfo))},
                {"P0001", new Lazy<Infrastructure.Data.SqlErrorTypes.ISqlErrorType>(()=>new SqlErrorTypes.CustomExceptionHandler(errorInfo, executer))},
                {"2201B", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.InvalidRegularExpression())},
                {"22P05", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.InvalidChars())},
                {"25P02", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.TransactionAborted(errorInfo, executer))},
                {"42501", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.PermissionDenied(errorInfo))},
                {"23502", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.InsertingNullsProhibited())},
                {"54011", new Lazy<SqlErrorTypes.ISqlErrorType>(()=> new SqlErrorTypes.TooManyColumnsInTable())},
            };
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method, including evaluation of
        /// their arguments, are removed unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        protected void DebugOutput(string errorDesc = null, int framesCountToSkip = 0, params object[] funcParams)
        {
            // The +1 skips this method's own frame, so framesCountToSkip 0 describes the direct
            // caller.
            var stackFrame = new StackFrame(framesCountToSkip + 1, true);

            var sb = new StringBuilder();
            // The line number is padded to width 4. StackFrame reports 0 when no debug symbols are
            // available.
            sb.AppendFormat("{0}, Line:{1, 4}", stackFrame.GetMethod().Name, stackFrame.GetFileLineNumber());

            // Extra parameters are appended only when a description is given.
            if (!string.IsNullOrEmpty(errorDesc))
            {
                sb.Append(", ").Append(errorDesc);
                foreach (var param in funcParams)
                    sb.Append(", ").Append(param);
            }
        }
    }
}
