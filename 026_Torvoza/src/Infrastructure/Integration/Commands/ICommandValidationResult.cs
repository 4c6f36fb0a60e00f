/*
 * Reports whether a command is still needed and valid, with its error text.
 */
namespace Infrastructure.Integration.Commands
{
    public interface ICommandValidationResult
	{
		bool IsStillNeeded { get; }

		bool IsStillValid { get; }

		ICommand Command { get; }

		string ErrorDescription { get; }
	}
}
