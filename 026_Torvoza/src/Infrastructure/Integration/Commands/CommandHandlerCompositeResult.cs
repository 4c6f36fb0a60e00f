/*
 * Collects the part results of a composite command in the order they were added. Success requires
 * every part to succeed, so a result with no parts counts as successful.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Integration.Commands
{
    public class CommandHandlerCompositeResult : ICompositeCommandResult
    {
        private readonly IList<ICommandResult> partialResults = new List<ICommandResult>();
        
        public bool IsSuccessful
        {
            get { return partialResults.All(p => p.IsSuccessful); }
        }

        public IEnumerable<ICommandResult> PartResults
        {
            get { return partialResults; }
        }

        public ICommandRequest Request { get; set; }

        public void Add(ICommandResult partialResult)
        {
            partialResults.Add(partialResult);
        }
    }
}
