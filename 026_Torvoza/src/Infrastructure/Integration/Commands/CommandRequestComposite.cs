/*
 * Builds a composite request from the parts added to it. BasicRequests recursively flattens each
 * part into its leaf requests, in the order the parts were added. The sequence is re-evaluated on
 * every enumeration, and the sealed override keeps subclasses from changing this.
 */
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Integration.Commands
{
    public abstract class CommandRequestComposite : CommandRequest
    {
        private readonly IList<ICommandRequest> partialCommands = new List<ICommandRequest>();

        protected CommandRequestComposite()
        {
        }
    
        public sealed override IEnumerable<ICommandRequest> BasicRequests
        {
            get { return partialCommands.SelectMany(command => command.BasicRequests); }
        }

        public void AddPartialCommand(ICommandRequest command)
        {
            partialCommands.Add(command);
        }
    }
}
