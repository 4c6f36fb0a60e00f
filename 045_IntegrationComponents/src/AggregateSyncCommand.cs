/*
 * Groups child commands into one sync aggregate that can itself be aggregated. The sequence is
 * stored as given, without copying.
 */
using Infrastructure.Framework.Commands;
using System.Collections.Generic;

namespace Integration.Components
{
    public class AggregateSyncCommand
        : IAmAnAggregate
        , IAmAggregatable
    {
        public AggregateSyncCommand(IEnumerable<ICommand> childCommands)
        {
            ChildCommands = childCommands;
        }

        public IEnumerable<ICommand> ChildCommands { get; private set; }
    }
}
