/*
 * Handles one basic request: it validates the request against the execution context and, only if
 * the request is still valid, passes the validated command down the executor chain.
 */
namespace Infrastructure.Integration.Commands
{
	public class CommandHandlerBasic : ICommandHandler
	{
		private readonly ICommandExecutor executor;
		private readonly ICommandValidator validator;

		public CommandHandlerBasic(ICommandExecutor executor, ICommandValidator validator)
		{
			this.executor = executor;
			this.validator = validator;
		}

		/// <summary>
		/// Only the validator decides whether a request can be handled; the context is not
		/// consulted.
		/// </summary>
		protected bool CanHandle(ICommandRequest cmd, ICommandExecutionContext context)
		{
			return validator.CanValidate(cmd);
		}

		protected ICommandResult Handle(ICommandRequest cmd, ICommandExecutionContext context)
		{
			var validationResult = validator.Validate(cmd, context);
			var result = new CommandHandlerBasicResult { Request = cmd, ValidationResult = validationResult };
			// When validation fails, the result keeps its default execution result, which is
			// marked unsuccessful.
			if (validationResult.IsStillValid)
			{
				// The command executed is the one carried by the validation result, not the
				// original request.
				var executionResult = executor.Execute(validationResult.Command);
				result.ExecutionResult = executionResult;
			}
			return result;
		}

		ICommandResult ICommandHandler.Handle(ICommandRequest cmd, ICommandExecutionContext context)
		{
			if (CanHandle(cmd, context))
			{
				return Handle(cmd, context);
			}

			throw new CommandPipelineException(string.Format("Command \"{0}\" couldn't be handled.", cmd));
		}
	}
}
