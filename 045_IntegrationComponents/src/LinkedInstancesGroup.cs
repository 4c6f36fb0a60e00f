/*
 * Holds one group of linked instance occurrences, together with any child groups and the commands
 * produced for it. Quantity checks compare the number of links that have a modelled instance with
 * the summed Quantity of the group's distinct planned occurrences. Commands added one by one are
 * sorted into plan, model and other lists. The aggregate commands are set from outside.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Infrastructure.Framework.Commands;
using Integration.Components.Grouping;
using Integration.Components.Updating.Occurrences;

namespace Integration.Components
{
    public class LinkedInstancesGroup
    {
        private readonly IList<IUpdateThePlan> simplePlanCommands;
        private readonly IList<IUpdateTheModel> simpleModelCommands;
        private readonly IList<ICommand> commands;

        public LinkedInstancesGroup(GroupBy groupType, IEnumerable<LinkedInstanceOccurrence> instances)
        {
            GroupedBy = groupType;
            // The incoming sequence is copied, so later changes to the caller's sequence do not
            // affect the group, although the Instances setter can still replace it.
            Instances = new List<LinkedInstanceOccurrence>(instances);
            Children = new List<LinkedInstancesGroup>();
            simplePlanCommands = new List<IUpdateThePlan>();
            simpleModelCommands = new List<IUpdateTheModel>();
            commands = new List<ICommand>();

        }
        public GroupBy GroupedBy { get; }

        public IEnumerable<LinkedInstancesGroup> Children
        {
            get;
            set;
        }

        public IEnumerable<LinkedInstanceOccurrence> Instances { get; set; }

        /// <summary>
        /// Counts links, not distinct instances, and skips links whose instance is null or empty.
        /// </summary>
        public int NumberOfModelledInstances => Instances.Count(i => !i.Modelled.InstanceIsEmpty());

        public int NumberOfPlannedOccurrences => GetPlannedOccurrences().Count();

        /// <summary>
        /// Each read runs the extension query again. Example: two distinct occurrences with
        /// quantities 2 and 3 give 5.
        /// </summary>
        public int QuantityFromPlannedOccurrences => GetPlannedOccurrences().Sum(i => i.Quantity);

        public IEnumerable<IPlannedOccurrence> GetPlannedOccurrences()
        {
            return Instances.GetPlannedOccurrences();
        }

        public IEnumerable<IModelledInstance> GetModelledInstances()
        {
            return Instances.GetModelledInstances();
        }

        public bool NoOccurrencesInPlan => NumberOfPlannedOccurrences == 0;

        public bool NoInstancesInModel => NumberOfModelledInstances == 0;

        /// <summary>
        /// Example: 6 modelled instances against a planned quantity of 5 make the group
        /// overplanned. 4 would make it underplanned, and 5 would make it a match.
        /// </summary>
        public bool IsOverplanned => NumberOfModelledInstances > QuantityFromPlannedOccurrences;

        public bool IsUnderplanned => NumberOfModelledInstances < QuantityFromPlannedOccurrences;

        public bool IsQuantityMismatch => NumberOfModelledInstances != QuantityFromPlannedOccurrences;

        public bool IsQuantityMatch => NumberOfModelledInstances == QuantityFromPlannedOccurrences;

        public IEnumerable<IUpdateThePlan> SimplePlanCommands => simplePlanCommands;

        public IEnumerable<IUpdateTheModel> SimpleModelCommands => simpleModelCommands;

        public IEnumerable<ICommand> Commands => commands;

        public AggregateModelCommand AggregateModelCommand { get; set; }

        public AggregatePlanCommand AggregatePlanCommand { get; set; }

        public AggregateSyncCommand AggregateSyncCommand { get; set; }

        /// <summary>
        /// A command that updates both the plan and the model goes only into the plan list, because
        /// that check runs first. A command that is neither must also be an ICommand, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public void AddCommand(IAmSimple command)
        {
            if (command is IUpdateThePlan planCommand)
            {
                simplePlanCommands.Add(planCommand);
            }
            else if (command is IUpdateTheModel modelCommand)
            {
                simpleModelCommands.Add(modelCommand);
            }
            else commands.Add((ICommand)command);
        }
    }
}
