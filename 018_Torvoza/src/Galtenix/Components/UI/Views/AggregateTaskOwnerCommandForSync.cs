/*
 * Adds no behavior to the aggregate command; it only marks the type with ISyncModelAndPlan and
 * ICommand, so type tests can pick out aggregates that sync.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Commands;
using Integration.Components;

namespace Galtenix.Components.UI.Views
{
    public class AggregateTaskOwnerCommandForSync : AggregateTaskOwnerCommand, ISyncModelAndPlan, ICommand
    {
		public AggregateTaskOwnerCommandForSync
            (IEnumerable<ICommandFor<ICommand>> commands, IMessenger messenger)
            : base(commands, messenger)
        {
        }
    }
}
