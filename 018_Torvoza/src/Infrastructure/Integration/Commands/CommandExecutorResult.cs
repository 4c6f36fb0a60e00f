/*
 * Mutable execution outcome. The constructor sets an empty error text and an empty event list so
 * readers need no null checks, and IsSuccessful starts false.
 */
namespace Infrastructure.Integration.Commands
{
	using System.Collections.Generic;

	public class CommandExecutorResult : ICommandExecutionResult
	{

		public CommandExecutorResult()
		{
			ErrorDescription = string.Empty;
			Events = new List<ICommandEvent>();
		}

		#region ICommandExecutionResult

		public bool IsSuccessful { get; set; }

		public IEnumerable<ICommandEvent> Events { get; set; }

		public string ErrorDescription { get; set; }

		public System.Exception Exception { get; set; }

		#endregion
	}
}
