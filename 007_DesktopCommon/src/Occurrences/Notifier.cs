/*
 * Sends change notifications through the mediator. A product is reported on the Add channel.
 * Occurrences are reported on the Edit channel, but only those present in an occurrence list view
 * that is currently shown.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Common.Occurrences
{
    public class Notifier
    {
        private readonly Mediator scope;
        private readonly IPerspectiveModule module;

        public Notifier(Mediator scope, IPerspectiveModule module)
        {
            this.scope = scope;
            this.module = module;
        }

        public void NotifyProductChanges(Product product)
        {
            // Product changes go out as an Add event, not an Edit event.
            scope.For<Product>()
                 .Add
                 .FireAfter(product);
        }

        public void NotifyOccurrenceChanges(IEnumerable<int> ids)
        {
            var occurrenceListviewModel = module.Views.GetIfShown<OccurrenceListViewModel>();
            // If no occurrence list view is shown, nothing is fired. Ids missing from the list are
            // skipped, and because the loop walks list items, a repeated id fires once. For
            // example, ids {3, 7} against a list holding 3 and 5 fires only for 3.
            var occurrences = occurrenceListviewModel != null ? occurrenceListviewModel.Items.Select(x => x.Item).Where(o => ids.Contains(o.Id)) : Enumerable.Empty<Occurrence>();
            occurrences.ForEach(o => scope.For<Occurrence>()
                                          .Edit
                                          .FireAfter(o));
        }
    }
}
