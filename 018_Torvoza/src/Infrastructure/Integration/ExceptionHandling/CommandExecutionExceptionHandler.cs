/*
 * Runs an action and turns database errors wrapped in CommandExecutionException into a message for
 * the user. Three known SQL error kinds are shown through the output method and reported as false;
 * any other wrapped error is rethrown. Content carries the message's title, main text and expanded
 * text.
 */
namespace Infrastructure.Integration.ExceptionHandling
{
	using Infrastructure.Integration;
	using Torvoza.Galtenix;

	using Npgsql;
	using System;
	using System.Runtime.ExceptionServices;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.Language;

	public class CommandExecutionExceptionHandler
	{
		private readonly SqlExceptionHandler sqlExceptionHandler;
		private readonly IOutputMethod outputMethod;

		public CommandExecutionExceptionHandler(SqlExceptionHandler sqlExceptionHandler, IOutputMethod outputMethod)
		{
			this.sqlExceptionHandler = sqlExceptionHandler;
			this.outputMethod = outputMethod;
		}

		public bool ExecuteAndHandle(Action method)
		{
			try
			{
				method.Invoke();
			}
			catch (CommandExecutionException exception)
			{
				// Only a Npgsql cause is inspected; other causes fall through to the rethrow.
				var npgsqlException = exception.InnerException as NpgsqlException;

				if (npgsqlException != null)
				{
					var sqlError = sqlExceptionHandler.HandleException(npgsqlException);

					switch (sqlError.ErrorType)
					{
						case SqlErrorType.RowIsAlreadyBeingEdited:
						case SqlErrorType.UniqueConstraintViolated:
						case SqlErrorType.ForeignKeyViolated:
							{
								var title = Language.GetLang("LANG_ERROR_ABORTED");
								// The main text joins the command's message with the SQL error's
								// description; the expanded text holds the raw database message
								// and its stack trace.
								var mainContent = string.Format("{0}\n\n{1}", exception.Message, sqlError.ErrorMessage.DetailedDescription);
								var extendedContent = string.Format("{0}\n\n{1}", npgsqlException.Message, npgsqlException.StackTrace);

								outputMethod.Show(new Content
								{
									Title = title,
									MainContent = mainContent,
									ExtendedContent = extendedContent
								});
								return false;
							}
					}
				}

				// Rethrows the inner exception rather than the wrapper, keeping its original stack
				// trace.
				ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
			}

			// True means the action completed; exceptions other than CommandExecutionException are
			// not caught here.
			return true;
		}
	}

	public class Content
	{
		public string Title { get; set; }
		public string MainContent { get; set; }
		public string ExtendedContent { get; set; }
	}

}
