namespace Desktop.Common.Commands
{
	using System;
	using Frontend.Infrastructure.Commands;

	/// <summary>
	/// Resolves a command of given type using an <see cref="IGlobalDependencyResolver" />
	/// </summary>
	public interface ICommandFactory
	{
		/// <summary>
		/// Resolves a command using the global dependency resolver
		/// </summary>
		/// <typeparam name="TCommand">The type of the command.</typeparam>
		TCommand Create<TCommand>() where TCommand : CommandBase;

		/// <summary>
		/// Resolves a command using the global dependency resolver and assigns the specified init func
		/// </summary>
		/// <typeparam name="TCommand">The type of the command.</typeparam>
		/// <param name="initFunc">The initialize function to be assigned .</param>
		TCommand Create<TCommand>(Action<TCommand> initFunc) where TCommand : CommandBase;
	}
}
