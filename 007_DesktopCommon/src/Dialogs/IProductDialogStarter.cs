/*
 * Opens the product dialog for a product or for an occurrence. It takes the list to step through
 * and a DialogSelectionBehavior that decides whether the global selection is set.
 */
namespace Desktop.Common.Dialogs
{
    using System.Collections.Generic;
    using Desktop.Common.Events;
    using Domain;
    public interface IProductDialogStarter
    {
        void OpenProductDialog(Domain.Product product, IList<Domain.Product> productsToIterateOver, DialogSelectionBehavior selectionBehavior);
        void OpenProductForOccurrenceDialog(Occurrence occurrence, IList<Occurrence> occurrencesToIterateOver, DialogSelectionBehavior selectionBehavior);
    }
}
