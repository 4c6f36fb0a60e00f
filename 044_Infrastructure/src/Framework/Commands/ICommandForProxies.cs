/*
 * Contracts for getting ICommandFor wrappers around commands, created either from a type with a
 * parameterless constructor or from an existing instance, plus validation of a command.
 */
using System.Windows.Input;

namespace Infrastructure.Framework.Commands
{
	public interface ICommandForProxies
	{
		ICommandFor<T> GetFor<T>() where T : ICommand, new();

		ICommandFor<T> GetFor<T>(T instance) where T : ICommand;
	}

	public interface ICommandFor<T> : System.Windows.Input.ICommand, ICommandProcess where T : ICommand
	{
		T Instance { get; set; }
	}

	public interface ICommandValidators
	{
		CommandValidationResult Validate(ICommand command);
	}
}
