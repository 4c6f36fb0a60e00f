/*
 * Wraps a set of child commands as one model-updating aggregate. The aggregate can itself be
 * aggregatable, and it keeps the child sequence exactly as it was passed in.
 */
using Infrastructure.Framework.Commands;
using System.Collections.Generic;

namespace Integration.Components
{
    public class AggregateModelCommand
        : IUpdateTheModel
        , IAmAnAggregate
        , IAmAggregatable
    {
        public AggregateModelCommand(IEnumerable<ICommand> childCommands)
        {
            ChildCommands = childCommands;
        }

        public IEnumerable<ICommand> ChildCommands { get; private set; }
    }
}
