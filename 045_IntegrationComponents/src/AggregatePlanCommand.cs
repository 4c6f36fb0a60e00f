/*
 * Wraps a set of child commands as one plan-updating aggregate command. The children are copied
 * into an array at construction, so later changes to the source sequence do not reach the
 * aggregate.
 */
using Infrastructure.Framework.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components
{
    public class AggregatePlanCommand
        : Command
        , IUpdateThePlan
        , IAmAnAggregate
        , IAmAggregatable
    {
        public AggregatePlanCommand(IEnumerable<ICommand> commands)
        {
            // ToArray enumerates the sequence once, right now, so a lazy query is not run again
            // each time ChildCommands is read.
            ChildCommands = commands.ToArray();
        }

        public IEnumerable<ICommand> ChildCommands { get; private set; }
    }
}
