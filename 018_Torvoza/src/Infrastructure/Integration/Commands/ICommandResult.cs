/*
 * Reports a handled request's outcome: its success flag, error text, and the validation and
 * execution results behind it.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandResult
    {
        bool IsSuccessful { get; }
        string ErrorDescription { get; }
        ICommandRequest Request { get; }
        ICommandValidationResult ValidationResult { get; }
        ICommandExecutionResult ExecutionResult { get; }
    }
}
