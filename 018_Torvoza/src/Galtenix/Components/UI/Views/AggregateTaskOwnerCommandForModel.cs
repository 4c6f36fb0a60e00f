/*
 * Adds no behavior to the aggregate command; it only marks the type with IUpdateTheModel, so type
 * tests can pick out aggregates that update the model.
 */
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using Integration.Components;
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit;


namespace Galtenix.Components.UI.Views
{
    public class AggregateTaskOwnerCommandForModel : AggregateTaskOwnerCommand, IUpdateTheModel
    {
        public AggregateTaskOwnerCommandForModel
            (IEnumerable<ICommandFor<ICommand>> commands, IMessenger messenger)
            : base(commands, messenger)
        {
        }
    }
}
