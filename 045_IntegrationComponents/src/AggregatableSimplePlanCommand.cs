/*
 * Marks a plan-updating command as one that may be gathered into an aggregate command, for other
 * commands to build on.
 */
using Infrastructure.Framework.Commands;

namespace Integration.Components
{
    public abstract class AggregatableSimplePlanCommand
        : SimplePlanCommand
        , IAmAggregatable
    {
        protected AggregatableSimplePlanCommand()
        {
        }
    }
}
