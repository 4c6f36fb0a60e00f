using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Notification;
using Domain;
using SYVARO.Occurrences.ViewModels;

namespace SYVARO.Products.Services
{
    /// <summary>
    /// Implementation to notify parts of the ui about changes in the database independently from the whole system
    /// </summary>
    public class Notifier
    {
        /// <summary>
        /// Sets the variety of the notifier
        /// </summary>
        /// <param name="scope">The Mediator to use</param>
        public Notifier(Mediator scope)
        {
            this.scope = scope;
        }
        private readonly Mediator scope;

        /// <summary>
        /// Notifies the UI that the given product was added
        /// </summary>
        /// <param name="product">The product that the notification shall be send</param>
        public void NotifyProductChanges(Product product)
        {
            // Fires an Add event with a one-element array so listeners receive the new product.
            scope.For<Product>().Add.Fire(new[] { product });
        }

        /// <summary>
        /// Notifies the UI that a list of occurrences have changed
        /// </summary>
        /// <param name="ids">A list of the ids that should be notified</param>
        public void NotifyOccurrenceChanges(IEnumerable<int> ids)
        {
            // Only an occurrence list that is currently shown is refreshed; when none is shown,
            // nothing is fired.
            var occurrenceList = scope.Views.GetIfShown<OccurrenceListViewModel>();
            // Only occurrences already loaded in the list are matched against the ids; ids not
            // present in the list are ignored. The ids sequence is enumerated once per item.
            IEnumerable<Occurrence> occurrences = occurrenceList != null
                ? occurrenceList.Items.Select(x => x.Item).Where(o => ids.Contains(o.Id))
                : Enumerable.Empty<Occurrence>();
            // One Edit event is fired per matching occurrence, so a list with three affected rows
            // receives three separate notifications.
            occurrences.ForEach(o => scope.For<Occurrence>().Edit.Fire(new[] { o }));
        }
    }
}
