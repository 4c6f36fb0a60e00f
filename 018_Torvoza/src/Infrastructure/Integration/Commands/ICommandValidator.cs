/*
 * Validates requests against an execution context; CanValidate tells whether this validator
 * accepts a given request.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandValidator
    {
        ICommandValidationResult Validate(ICommandRequest cmd, ICommandExecutionContext context);

        bool CanValidate(ICommandRequest cmd);
    }
}
