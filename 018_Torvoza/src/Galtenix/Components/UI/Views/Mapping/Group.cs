/*
 * Base for every grouped row in the mapping list: it holds the child rows, the commands the row
 * offers and the ids of the modelled instances behind it. The lists are filled only through the
 * Add methods, which append without checking for duplicates. GroupingMapper fills them once, right
 * after a subclass is built. The aggregate command properties are plain settable references.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Commands;
using Integration.Components;
using Integration.Components.Concepts;

namespace Galtenix.Components.UI.Views.Mapping
{
    public abstract class Group : GroupOrSingleItem
    {
        private readonly List<GroupOrSingleItem> children;
        private readonly List<ICommand> commands;
        private readonly List<IUpdateThePlan> planCommands;
        private readonly List<IUpdateTheModel> modelCommands;

        /// <summary>
        /// Children, commands and ModelledInstances start empty rather than null, so views can
        /// enumerate them at once; subclasses set IsQuantityMismatch after this runs.
        /// </summary>
        protected Group(bool isMismatch = false)
        {
            children = new List<GroupOrSingleItem>();
            commands = new List<ICommand>();
            planCommands = new List<IUpdateThePlan>();
            modelCommands = new List<IUpdateTheModel>();

            ModelledInstances = new List<ModelledInstanceId>();
            IsMismatch = isMismatch;
            SupportsImages = false;

            IsQuantityMismatch = false;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the child list; the command properties below
        /// hand out the live lists instead.
        /// </summary>
        public IEnumerable<GroupOrSingleItem> Children { get { return children.ToArray(); } }

        public IEnumerable<ModelledInstanceId> ModelledInstances { get; set; }
        public IEnumerable<ICommand> Commands { get { return commands; } }

        public IEnumerable<IUpdateThePlan> PlanCommands
        {
            get { return planCommands; }
        }

        public IEnumerable<IUpdateTheModel> ModelCommands
        {
            get { return modelCommands; }
        }

        public AggregatePlanCommand AggregatePlanCommand { get; set; }
        public AggregateModelCommand AggregateModelCommand { get; set; }
        public AggregateSyncCommand AggregateSyncCommand { get; set; }

        public bool IsMismatch { get; private set; }
        public bool IsQuantityMismatch { get; protected set; }

        public bool SupportsImages { get; set; }

        public virtual void Add(IEnumerable<GroupOrSingleItem> children)
        {
            this.children.AddRange(children);
        }

        public void AddCommands(IEnumerable<ICommand> commands)
        {
            this.commands.AddRange(commands);
        }

        public void AddModelCommands(IEnumerable<IUpdateTheModel> commands)
        {
            modelCommands.AddRange(commands);
        }

        public void AddPlanCommands(IEnumerable<IUpdateThePlan> commands)
        {
            planCommands.AddRange(commands);
        }

    }
}
