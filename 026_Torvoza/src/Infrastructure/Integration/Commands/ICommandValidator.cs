/*
 * Validates a request against an execution context; CanValidate reports whether this validator
 * applies.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandValidator
	{
		ICommandValidationResult Validate(ICommandRequest cmd, ICommandExecutionContext context);

		bool CanValidate(ICommandRequest cmd);
	}
}
