/*
 * Collects the partial results of a composite request. It counts as successful only if every part
 * did, which also holds when there are no parts.
 */
namespace Infrastructure.Integration.Commands
{
	using System.Collections.Generic;
	using System.Linq;

	public class CommandHandlerCompositeResult : ICompositeCommandResult
	{
		private readonly IList<ICommandResult> partialResults = new List<ICommandResult>();

		public bool IsSuccessful
		{
			get { return this.partialResults.All(p => p.IsSuccessful); }
		}

		public IEnumerable<ICommandResult> PartResults
		{
			get { return partialResults; }
		}

		public ICommandRequest Request { get; set; }

		public void Add(ICommandResult partialResult)
		{
			this.partialResults.Add(partialResult);
		}
	}
}
