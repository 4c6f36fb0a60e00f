/*
 * Collects command requests and request failures while commands are being generated. It answers
 * whether a system or occurrence creation is already planned, searching each request and also the
 * basic requests inside it.
 */
namespace Infrastructure.Integration.Commands
{
	using System.Collections.Generic;
	using System.Linq;

	public class CommandGenerationContext : ICommandGenerationContext, ICommandExecutionPreview
	{
		private readonly IList<ICommandRequest> commands = new List<ICommandRequest>();
		private readonly IList<ICommandRequestFailure> failures = new List<ICommandRequestFailure>();

		public IEnumerable<ICommandRequest> Commands
		{
			get { return this.commands; }
		}

		public IEnumerable<ICommandRequestFailure> CommandRequestFailures
		{
			get { return this.failures; }
		}

		public virtual void Register(ICommandRequest cmd)
		{
			// A request whose GlobalId is already registered is ignored, so the first request
			// registered with that id is the one kept.
			if (commands.Any(registeredCmd => registeredCmd.GlobalId.Equals(cmd.GlobalId)) == false)
			{
				commands.Add(cmd);
			}
		}

		public bool Contains<TCommand>(System.Func<TCommand, bool> condition) where TCommand : ICommandRequest
		{
			// A request matches if it is itself a TCommand meeting the condition, or if any of its
			// basic requests does; Reverse only changes the search order, not the answer.
			return commands.Reverse()
				.Any(command => (command is TCommand && condition((TCommand)command)) ||
					command.BasicRequests.OfType<TCommand>().Any(condition));
		}

		public void RegisterFailure(ICommandRequestFailure error)
		{
			failures.Add(error);
		}

		public bool SystemWillBeCreatedInDb(string systemIdInModel)
		{
			return Contains<global::Integration.Import.CreateSystemForModelledSystem>(createSystem => systemIdInModel == createSystem.ModelledSystemId);
		}

		public bool OccurrenceWillBeCreatedInDb(IEnumerable<string> instanceIdsInModel)
		{
			// Component ids must match in the same order, the same rule the execution context
			// uses.
			return Contains<global::Integration.Import.CreateOccurrenceForComponent>(createOccurrence => instanceIdsInModel.SequenceEqual(createOccurrence.ComponentIds));
		}
	}
}
