/*
 * Builds nested groups of linked instances and rolls their commands up into aggregate commands.
 * Each Grouper handles one GroupBy flag. If the flag is not requested, it hands the work to the
 * inner grouper. Otherwise it forms its own groups, asks the inner grouper to split each one into
 * children, and then builds model, plan and sync aggregates from those children. The innermost
 * inner grouper returns no children, so the deepest groups get no aggregates.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Framework.Commands;

namespace Integration.Components.Grouping
{
    public abstract class Grouper : IGrouper
    {
        /// <summary>
        /// This flag, or combination of flags, is what this level groups by.
        /// </summary>
        private readonly GroupBy groups;
        private readonly IGrouper innerGrouper;

        protected Grouper(GroupBy groups, IGrouper innerGrouper)
        {
            this.groups = groups;
            this.innerGrouper = innerGrouper;
        }
        public IEnumerable<LinkedInstancesGroup> Group(IEnumerable<LinkedInstanceOccurrence> candidates, GroupBy groupBy)
        {
            if (!ShouldGroup(groupBy))
            {
                return innerGrouper.Group(candidates, groupBy);
            }

            // The groups are turned into an array first, so that GroupElements changes the same
            // group objects that are returned.
            var groupedInstances = PerformGrouping(candidates).ToArray();
            groupedInstances.ForEach(g => GroupElements(g, groupBy));
            return groupedInstances.ToArray();
        }
        protected abstract IEnumerable<LinkedInstancesGroup> PerformGrouping(IEnumerable<LinkedInstanceOccurrence> candidates);

        protected LinkedInstancesGroup GroupElements(LinkedInstancesGroup group, GroupBy groupBy)
        {
            // The inner grouper splits this group's own instances into subgroups. Null subgroups
            // are dropped.
            var subgroups = innerGrouper.Group(group.Instances, groupBy)
                .Where(g => g != null)
                .ToArray();

            group.Children = subgroups;

            // A group without children keeps whatever aggregate commands it already had. Nothing
            // is built and nothing is reset.
            if (!group.Children.Any())
            {
                return group;
            }

            BuildAndAddAggregateModelCommand(group);
            BuildAndAddAggregatePlanCommand(group);
            BuildAndAggregateSyncCommand(group);

            return group;
        }

        private static void BuildAndAddAggregateModelCommand(LinkedInstancesGroup group)
        {
            var childrenWithModelAggregates =
                group.Children.Where(c => c.AggregateModelCommand != null);
            var childrenWithoutModelAggregates = group.Children.Where(c => c.AggregateModelCommand == null);

            // Child aggregates are flattened into their child commands, so the result is one flat
            // list and never an aggregate of aggregates. Union drops duplicates. For example,
            // child A has an aggregate of [c1, c2], child B has no aggregate and simple commands
            // [c3 aggregatable, c4 not], and the group has [c1]. The result is [c1, c2, c3].
            var childCommands = childrenWithModelAggregates
                .SelectMany(c => c.AggregateModelCommand.ChildCommands)
                .Union(childrenWithoutModelAggregates.SelectMany(
                    c => c.SimpleModelCommands.Where(cmd => cmd is IAmAggregatable).Select(x => x as ICommand)))
                .Union(group.SimpleModelCommands.Where(cmd => cmd is IAmAggregatable).Select(x => x as ICommand))
                .ToArray();

            // When nothing is collected, the aggregate becomes null, so parent levels fall back to
            // this group's simple commands.
            group.AggregateModelCommand = childCommands.Any() ? new AggregateModelCommand(childCommands) : null;
        }

        private static void BuildAndAddAggregatePlanCommand(LinkedInstancesGroup group)
        {
            var childrenWithPlanAggregates =
                group.Children.Where(c => c.AggregatePlanCommand != null);
            var childrenWithoutPlanAggregates = group.Children.Where(c => c.AggregatePlanCommand == null);

            var childCommands = childrenWithPlanAggregates
                .SelectMany(c => c.AggregatePlanCommand.ChildCommands)
                .Union(childrenWithoutPlanAggregates.SelectMany(
                    c => c.SimplePlanCommands.Where(cmd => cmd is IAmAggregatable).Select(x => (ICommand) x)))
                .Union(group.SimplePlanCommands.Where(cmd => cmd is IAmAggregatable).Select(x => (ICommand) x))
                .ToArray();

            group.AggregatePlanCommand = childCommands.Any() ? new AggregatePlanCommand(childCommands) : null;
        }

        private static void BuildAndAggregateSyncCommand(LinkedInstancesGroup group)
        {
            var childrenWithSyncAggregates =
                group.Children.Where(c => c.AggregateSyncCommand != null);
            var childrenWithoutSyncAggregates = group.Children.Where(c => c.AggregateSyncCommand == null);

            // This works the same way as the model and plan aggregates, but it picks commands that
            // implement ISyncModelAndPlan from the general Commands list.
            var childCommands = childrenWithSyncAggregates
                .SelectMany(c => c.AggregateSyncCommand.ChildCommands)
                .Union(childrenWithoutSyncAggregates.SelectMany(
                    c => c.Commands.Where(cmd => cmd is ISyncModelAndPlan)))
                .Union(group.Commands.Where(cmd => cmd is ISyncModelAndPlan).Select(x => x as ICommand))
                .ToArray();

            group.AggregateSyncCommand = childCommands.Any() ? new AggregateSyncCommand(childCommands) : null;
        }

        public bool ShouldGroup(GroupBy groupBy)
        {
            // HasFlag is true only when every bit in groups is also set in groupBy.
            return groupBy.HasFlag(groups);
        }
    }
}
