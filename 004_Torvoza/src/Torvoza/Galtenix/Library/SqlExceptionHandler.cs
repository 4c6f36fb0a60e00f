using System.Data.Common;

using Infrastructure.Data;

using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Library
{
	public class SqlExceptionHandler : SqlExceptionHandlerBase
	{
		/// <summary>
		/// Connection object.
		/// </summary>
		private readonly SQL.cSQLConnection connection;

		private readonly ISqlExecuter executer;

		/// <summary>
		/// Initializes a new instance of the <see cref="SqlExceptionHandler"/> class. 
		/// </summary>
		/// <param name="connection">
		/// Database connection.
		/// </param>
		public SqlExceptionHandler(SQL.cSQLConnection connection)
				: this(connection, new SqlExecuter(ErrorHandling.UI))
		{
		}

		public SqlExceptionHandler(SQL.cSQLConnection connection, ISqlExecuter executer)
		{
			this.connection = connection;
			this.executer = executer;
		}

		/// <summary>
		/// Npgsql errors are classified by code; any other provider error is reported as a
		/// configuration problem with its raw message.
		/// </summary>
		protected override SqlError DoHandleException(DbException ex)
		{
			if (ex is Npgsql.NpgsqlException npgsql)
			{
				var errorinfo = new NpgsqlSqlExceptionInfoProvider(npgsql);

				// Missing rights on these two tables are reported as an authorization failure, not
				// a generic error; the match is on message text, so it depends on the server's
				// message wording.
				if (errorinfo.Message.Contains("permission denied for relation users")
						|| errorinfo.Message.Contains("permission denied for relation user_article_responsibility_map"))
				{
					return new SqlError { ErrorCode = string.Empty, ErrorType = SqlErrorType.Authorization };
				}

				return this.CreateSqlError(errorinfo, this.executer);
			}

			return new SqlError { ErrorCode = ex.ErrorCode.ToString(), ErrorType = SqlErrorType.Config, ErrorMessage = new Infrastructure.Data.SqlErrorMessage(ex.Message, null, null) };
		}

		/// <summary>
		/// Errors the base mapping does not know are checked for transient codes before falling
		/// back to the base handling.
		/// </summary>
		protected override SqlError UnknownError(ISqlExceptionInfoProvider errorInfo)
		{
			if (this.IsTransient(errorInfo.Code))
			{
				return new SqlError { ErrorCode = errorInfo.Code, ErrorType = SqlErrorType.Transient, ErrorMessage = new Infrastructure.Data.SqlErrorMessage(errorInfo.Message, null, null) };
			}

			return base.UnknownError(errorInfo);
		}

		/// <summary>
		/// Checks if Exception is transient.
		/// </summary>
		/// <param name="errorCode">
		/// Error code.
		/// </param>
		/// <returns>
		/// True, if error is transient.
		/// </returns>
		private bool IsTransient(string errorCode)
		{
			// PostgreSQL SQLSTATE codes: the 08 class is connection failures, 53 is insufficient
			// resources, 58 is system errors, 40001 is serialization failure and 55P03 is lock not
			// available. Callers may retry on these.
			switch (errorCode)
			{
				case "57P03":
				// system and I/O errors
				case "58000":
				case "58030":
				// insufficient resources
				case "53000":
				case "53100":
				case "53200":
				case "53300":
				case "53400":
				// transaction error with connection lost + reset
				case "08000":
				case "08003":
				case "08006":
				case "08001":
				case "08004":
				case "08007":
				// concurrency issues
				case "40001":
				// object cannot be changed
				case "55006":
				case "55000":
				// lock could not be obtained
				case "55P03":
					return true;
				default:
					return false;
			}
		}
	}
}
