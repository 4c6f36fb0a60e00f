/*
 * Adds no behavior to the aggregate command; it only marks the type with IUpdateThePlan and
 * ICommand, so type tests can pick out aggregates that update the plan.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Integration.Components;
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit;


namespace Galtenix.Components.UI.Views
{
    public class AggregateTaskOwnerCommandForPlan : AggregateTaskOwnerCommand, IUpdateThePlan, ICommand
    {
        public AggregateTaskOwnerCommandForPlan
            (IEnumerable<ICommandFor<ICommand>> commands, IMessenger messenger)
            : base(commands, messenger)
        {
        }
    }
}
