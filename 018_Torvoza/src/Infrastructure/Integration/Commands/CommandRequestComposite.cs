/*
 * Command request made of partial commands. BasicRequests flattens the basic requests of every
 * added part in insertion order, descending into nested composites, and yields nothing when no
 * part has been added.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration;
using Integration.Import.InitialState;

namespace Infrastructure.Integration.Commands
{
    public abstract class CommandRequestComposite : CommandRequest
    {
        public override IEnumerable<ICommandRequest> BasicRequests
        {
            get { return partialCommands.SelectMany(command => command.BasicRequests); }
        }
        
        public void AddPartialCommand(ICommandRequest command)
        {
            partialCommands.Add(command);
        }

        private readonly IList<ICommandRequest> partialCommands 
            = new List<ICommandRequest>();
    }
}
