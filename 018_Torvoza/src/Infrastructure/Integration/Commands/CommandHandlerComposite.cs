/*
 * Runs a composite request's basic requests in order against a private copy of the committed
 * context, so each step can see what earlier steps created. The copy is committed only when every
 * step succeeds.
 */
namespace Infrastructure.Integration.Commands
{
	public class CommandHandlerComposite : ICommandHandlerComposite
	{
		private readonly ICommandHandler basicCommandHandler;

		public CommandHandlerComposite(ICommandHandler basicCommandHandler)
		{
			this.basicCommandHandler = basicCommandHandler;
		}

		protected bool CanHandle(ICommandRequest cmd)
		{
			return cmd is CommandRequestComposite;
		}

		protected ICompositeCommandResult Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider)
		{
			var localCtx = contextProvider.GetNext();

			var result = new CommandHandlerCompositeResult { Request = cmd };
			
			foreach (var request in cmd.BasicRequests)
			{
				try
				{
					var partialResult = basicCommandHandler.Handle(request, localCtx);
					result.Add(partialResult);

					// Only successful results enter the local context. The first failure returns
					// at once, leaving the provider's committed context unchanged.
					if (partialResult.IsSuccessful)
					{
						localCtx.ReportResult(partialResult);
					}
					else
					{
						return result;
					}
				}
				catch (System.Exception exception)
				{
					// Any exception from a step is wrapped with the composite and step
					// descriptions; the local context is not committed.
					throw new CommandExecutionException(string.Format("Unable to execute: \"{0} ({1})\".", cmd.Description, request.Description), exception);
				}
			}

			contextProvider.Commit(localCtx);
			return result;
		}

		ICompositeCommandResult ICommandHandlerComposite.Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider)
		{
			if (CanHandle(cmd))
			{
				return Handle(cmd, contextProvider);
			}
			
			throw new CommandPipelineException(string.Format("Command \"{0}\" couldn't be handled.", cmd));
		}
	}
}
