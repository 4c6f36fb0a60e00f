/*
 * Pairs a request with its validation and execution results and combines them into one success
 * flag and one error text.
 */
namespace Infrastructure.Integration.Commands
{
	using Torvoza.Galtenix.Language;
	using System.Linq;

	public class CommandHandlerBasicResult : ICommandResult
	{
		public CommandHandlerBasicResult()
		{
			// The default execution result is unsuccessful and has a localized not-executed
			// message, so a request skipped after failed validation still reads as failed.
			ExecutionResult = new CommandExecutorResult { IsSuccessful = false, ErrorDescription = Language.GetLang("LANG_COMMAND_HAS_NOT_BEEN_EXECUTED") };
		}

		#region ICommandResult

		/// <summary>
		/// ValidationResult must be set before this is read.
		/// </summary>
		public bool IsSuccessful { get { return this.ValidationResult.IsStillValid && this.ExecutionResult.IsSuccessful; } }

		public string ErrorDescription
		{
			get
			{
				var validationErrorDesc = ValidationResult != null && !string.IsNullOrEmpty(ValidationResult.ErrorDescription) ? Language.GetLang("LANG_VALIDATION_ERROR") + " " + ValidationResult.ErrorDescription : string.Empty;
				var executionErrorDesc = ExecutionResult != null && !string.IsNullOrEmpty(ExecutionResult.ErrorDescription) ? Language.GetLang("LANG_EXECUTION_ERROR") + " " + ExecutionResult.ErrorDescription : string.Empty;

				// The execution error comes first, then the validation error, joined by a comma;
				// empty parts are dropped, so with no errors the text is empty.
				return string.Join(", ", new[] { executionErrorDesc, validationErrorDesc }.Where(e => string.IsNullOrEmpty(e) == false));
			}
		}

		public ICommandRequest Request { get; set; }

		#endregion

		public ICommandValidationResult ValidationResult { get; set; }

		public ICommandExecutionResult ExecutionResult { get; set; }
	}
}
