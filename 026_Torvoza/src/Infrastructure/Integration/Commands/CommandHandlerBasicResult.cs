/*
 * Holds the request, validation result and execution result of one basic command, reports success
 * only when validation still holds and execution succeeded, and merges both error texts into one
 * message.
 */
using System;
using System.Linq;
using Languages;

namespace Infrastructure.Integration.Commands
{
    public class CommandHandlerBasicResult : ICommandResult
    {
        public CommandHandlerBasicResult()
        {
            // Until a real execution result is assigned, the result reads as failed with a "not
            // executed" message.
            ExecutionResult = new CommandExecutorResult
            {
                IsSuccessful = false,
                ErrorDescription = Language.GetLang("LANG_COMMAND_HAS_NOT_BEEN_EXECUTED")
            };
        }

        public bool IsSuccessful
        {
            // ValidationResult must be assigned before this is read, because it is used here
            // without a null check.
            get { return ValidationResult.IsStillValid && ExecutionResult.IsSuccessful; }
        }

        public string ErrorDescription
        {
            get
            {
                string valResultErr = ValidationResult != null && !String.IsNullOrEmpty(ValidationResult.ErrorDescription)
                    ? Language.GetLang("LANG_VALIDATION_ERROR") + ": " + ValidationResult.ErrorDescription
                    : String.Empty;

                string execResultErr = ExecutionResult != null && !String.IsNullOrEmpty(ExecutionResult.ErrorDescription)
                    ? Language.GetLang("LANG_EXECUTION_ERROR") + " " + ExecutionResult.ErrorDescription
                    : String.Empty;

                // The execution error comes before the validation error, and the two are joined
                // with ", ". Empty parts are dropped, so the message is an empty string when
                // neither side reports an error.
                string[] errs = new[] { execResultErr, valResultErr };
                return String.Join(", ", errs.Where(e => !string.IsNullOrEmpty(e)));
            }
        }

        public ICommandRequest Request { get; set; }
        public ICommandValidationResult ValidationResult { get; set; }
        public ICommandExecutionResult ExecutionResult { get; set; }
    }
}
