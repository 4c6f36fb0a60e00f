/*
 * Handles an aborted-transaction error (code 25P02) by rolling back through the injected executer
 * and returning an SqlError of type TransactionAborted. The rollback outcome becomes the middle
 * part of the message, between the localized text and the exception's Detail. That outcome is
 * either a success text or the DbException message.
 */
using System.Data.Common;
using Languages;

namespace Infrastructure.Data.SqlErrorTypes
{
    internal class TransactionAborted : ISqlErrorType
    {
        public const string ErrorCode = "25P02";

        private readonly string exceptionDetail;

        private readonly ISqlExecuter executer;

        public TransactionAborted(ISqlExceptionInfoProvider errorInfo, ISqlExecuter executer)
        {
            exceptionDetail = errorInfo.Detail;
            this.executer = executer;
        }

        public SqlError HandleError()
        {
            string rollbackResult;
            try
            {
                // Only DbException is caught. Any other exception from Rollback leaves
                // HandleError, and no SqlError is returned.
                executer.Rollback();
                rollbackResult = "Transaction was rolled back successfully";
            }
            catch (DbException e)
            {
                rollbackResult = "Was not able to revert a transaction: " + e.Message;
            }



            return new SqlError
            {
                ErrorCode = ErrorCode,
                ErrorMessage = new SqlErrorMessage(Language.GetLang("LANG_SQL_ERROR_CURRENT_TRANSACTION_ABORTED"), rollbackResult, exceptionDetail),
                ErrorType = SqlErrorType.TransactionAborted
            };
        }
    }
}
