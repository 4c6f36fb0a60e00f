/*
 * Turns a tree of Group and SingleItem data into list-view rows, recursing through each group's
 * Children so every row knows its parent and holds its children. Group rows get one UI command for
 * each plan, model and plain command, a ShowInModel command when modelled instances exist, and
 * aggregate commands for model, plan and sync work. Item rows get no commands. Each domain command
 * is wrapped in a proxy from the configured container before it is handed to a task-owner command,
 * and that command computes its can-execute status once, when it is created.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using System.Linq;
using System.Windows.Input;
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using Infrastructure.Framework.Configuration;
using Integration.Components;
using Integration.Components.Concepts;
using DomainCommand = Infrastructure.Framework.Commands.ICommand;
using ICommandForProxies = Infrastructure.Framework.Commands.ICommandForProxies;

namespace Galtenix.Components.UI.Views
{
    public class SystemComponentsRowFactory : IListViewRowFactory
    {
        private const int defaultIconHeight = 30;
        private const int defaultIconWidth = 30;

        private readonly IRevitImageLoader imageLoader;
        private readonly IMessenger messenger;

        public SystemComponentsRowFactory(IRevitImageLoader imageLoader, IMessenger messenger)
        {
            this.imageLoader = imageLoader;
            this.messenger = messenger;
        }

        /// <summary>
        /// Dispatches on the runtime type. Anything else, including null, throws, and the message
        /// names the actual type or "NULL".
        /// </summary>
        public IListViewRow CreateWithChildren(object data, IListViewRow parent)
        {
            if(data is Group) return CreateWithChildren((Group)data, parent);

            if(data is SingleItem) return CreateWithChildren((SingleItem)data, parent);

			throw new ApplicationException(string.Format("Should be of type '{0}' or '{1}' but is of type '{2}'", typeof(Group).FullName, typeof(SingleItem).FullName, data == null ? "NULL" : data.GetType().FullName));
        }

        private IListViewRow CreateWithChildren(Group data, IListViewRow parent)
        {
			Group p = data;
			ListViewRow row = new ListViewRow();

			// Only groups that report image support get an icon, looked up at 30 by 30 by the
			// modelled item's id after a cast to ArticleGroup. Other groups load with no icon.
			if (p.SupportsImages)
			{
				row.Load (
					data: p,
					parent: parent,
					commands: BuildSimpleCommands(data),
					icon: imageLoader.GetImageForModelId (modelId: ((ArticleGroup)data).Modelled.Id, height: defaultIconHeight, width: defaultIconWidth)
				);
			}
			else
			{
				row.Load (data: p, parent: parent, commands: BuildSimpleCommands (data), icon: null);
			}

			// Commands build up on the row in this order: simple commands from Load, then
			// ShowInModel, then, once the children are built, the model, plan and sync aggregates.
			if(data.ModelledInstances.Any()) row.AddCommand (new ShowInModel(data.ModelledInstances));

			// Children are built depth-first with this row as their parent, so the whole subtree
			// exists before BuildAggregateCommands runs.
			foreach(var child in data.Children)
			{
				IListViewRow newRow = CreateWithChildren(child, row);
				row.AddChild(newRow);
			}

	        BuildAggregateCommands(row);

	        return row;
        }

        private IListViewRow CreateWithChildren(SingleItem data, IListViewRow parent)
        {
            SingleItem p = data;
            ListViewRow result = new ListViewRow();

            result.Load(data: p, parent: parent, commands: null, icon: null);

            return result;
        }

        //Build simple commands for all to see
        IEnumerable<ICommand> BuildSimpleCommands (Group group)
        {
			// Union drops duplicates by default equality, so a command listed in two collections
			// yields one UI command. A model command that is not a DomainCommand becomes null
			// through "as", and CreateSimpleCommandFor maps it to null.
			var simpleCommands = group.PlanCommands.Select (pc => (DomainCommand)pc)
				.Union (group.ModelCommands.Select (mc => mc as DomainCommand))
				.Union(group.Commands);

            var results = new List<ICommand>();
            if (!simpleCommands.Any()) return results;
            results.AddRange (simpleCommands.Select (CreateSimpleCommandFor).ToList());

            return results;
        }

        /// <summary>
        /// Rows whose data is not a Group get no aggregates. A null aggregate source still leads to
        /// an AddCommand call, with the null from CreateAggregateCommandFor.
        /// </summary>
        void BuildAggregateCommands (ListViewRow row)
        {
            var g = row.Data as Group;
            if (g == null) return;
            row.AddCommand (CreateAggregateCommandFor(g.AggregateModelCommand));
            row.AddCommand (CreateAggregateCommandFor(g.AggregatePlanCommand));
            row.AddCommand (CreateAggregateCommandFor(g.AggregateSyncCommand));
        }

        ICommand CreateAggregateCommandFor (AggregatePlanCommand aggregatePlanCommand)
        {
            return aggregatePlanCommand == null ? null : 
                PopulateAggregateCommand<AggregateTaskOwnerCommandForPlan>(aggregatePlanCommand.ChildCommands);
        }

        ICommand CreateAggregateCommandFor (AggregateModelCommand aggregatePlanCommand)
        {
            return aggregatePlanCommand == null ? null :
                PopulateAggregateCommand<AggregateTaskOwnerCommandForModel>(aggregatePlanCommand.ChildCommands);
        }

        ICommand CreateAggregateCommandFor (AggregateSyncCommand aggregateSyncCommand)
        {
            return aggregateSyncCommand == null ? null : 
                PopulateAggregateCommand<AggregateTaskOwnerCommandForSync>(aggregateSyncCommand.ChildCommands);
        }

        //This is where we combine the individual commands into an aggregate command
        ICommand PopulateAggregateCommand<T>(IEnumerable<DomainCommand> commands) where T :AggregateTaskOwnerCommand
        {
			// Select is deferred, so each child is wrapped by the proxy factory only when the
			// aggregate enumerates the sequence. Activator needs T to have a public constructor
			// taking the command sequence and then the messenger.
			var commandProxies = Configure.Instance.Container.Get<ICommandForProxies>();
			var domainCommands = commands.Select (c=> commandProxies.GetFor<DomainCommand> (c));
			var aggregateCommand = (T)Activator.CreateInstance (typeof (T), args: new object[] 
			{
                domainCommands,
                messenger,
			});
			aggregateCommand.CalculateCanExecuteStatus();
			
            return aggregateCommand;
        }

        //This is where we turn domain commands into ui commands
        ICommand CreateSimpleCommandFor (DomainCommand domainCommand)
        {
            // A null domain command yields a null UI command rather than a wrapper.
            if(domainCommand == null) return null;
			var commandProxies = Configure.Instance.Container.Get<ICommandForProxies>();
			var frameworkCommand = commandProxies.GetFor<DomainCommand>(domainCommand);
            SimpleTaskOwnerCommand result = new SimpleTaskOwnerCommand(frameworkCommand);
            result.CalculateCanExecuteStatus();
            return result;
        }
    }
}
