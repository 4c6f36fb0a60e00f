using System;
using System.Collections.Generic;
using Desktop.Common.Dialogs;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// Opens the product dialog on a product (or an occurrence's product) and lets it step through
    /// the list it was opened from. With SetGlobalSelection the main selection follows the shown
    /// product (or occurrence); otherwise it stays as it is. Edits are announced once it closes.
    /// </summary>
    public class ProductDialogStarter : IProductDialogStarter
    {
        private readonly Mediator scope;
        private readonly Func<DialogSelectionBehavior, ProductDialogViewModel> createViewModel;

        public ProductDialogStarter(Mediator scope, Func<DialogSelectionBehavior, ProductDialogViewModel> createViewModel)
        {
            this.scope = scope;
            this.createViewModel = createViewModel;
        }

        public void OpenProductDialog(Product product, IList<Product> productsToIterateOver, DialogSelectionBehavior selectionBehavior)
        {
            // The view model sets the product selection itself when asked to.
            Open(product, productsToIterateOver, p => p, p => { }, selectionBehavior);
        }

        public void OpenProductForOccurrenceDialog(Occurrence occurrence, IList<Occurrence> occurrencesToIterateOver, DialogSelectionBehavior selectionBehavior)
        {
            Action<Occurrence> select = selectionBehavior == DialogSelectionBehavior.SetGlobalSelection
                ? o => scope.For<Occurrence>().Selection.Set(o)
                : (Action<Occurrence>)(o => { });
            Open(occurrence, occurrencesToIterateOver, o => o.Product, select, DialogSelectionBehavior.None);
        }

        private void Open<T>(T first, IList<T> items, Func<T, Product> productOf, Action<T> select, DialogSelectionBehavior behavior)
        {
            var viewModel = createViewModel(behavior);
            var current = first;

            void Show(T item)
            {
                current = item;
                select(item);
                viewModel.Load(productOf(item));
            }

            viewModel.RegisterNextPrevCallbacks(
                new DelegateCommand(o => Show(items[items.IndexOf(current) + 1]), o => items.IndexOf(current) >= 0 && items.IndexOf(current) + 1 < items.Count),
                new DelegateCommand(o => Show(items[items.IndexOf(current) - 1]), o => items.IndexOf(current) > 0));
            Show(first);

            new WpfUtilWrapper().ShowDialog(new ProductDialogView(), viewModel);
            viewModel.Unload();
        }
    }
}
