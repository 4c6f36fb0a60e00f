/*
 * Manages which product is assigned to one or more selected occurrences in a property panel.
 * Populate stores the occurrence providers and messenger, works out multi-selection and
 * assignability, and fills ProductViewModels with an empty entry plus product alternatives from
 * the product service. When the occurrences share exactly one product id, that product is
 * selected. Choosing a product writes it onto every occurrence and publishes a change event,
 * except while Populate is selecting. HasChanges compares the selection with a baseline taken at
 * Populate or after Save, and Save persists a modified product and then the modified occurrences.
 * The selection setter, Reset, Save and the command handlers use the providers and messenger that
 * Populate stores, so Populate must run first.
 */
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Desktop.Common.Events;
using Desktop.Common.Products.Commands;
using Desktop.Common.Property;
using Desktop.Common.Property.Model;
using Domain;
using Domain.Services.Products;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Ninject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Desktop.Common.Occurrences.Providers
{
    public class ProductGroupViewModel : PropertyChangedImpl, ICustomGroupViewModel
    {
        private readonly IDbItemPersister<Product> productPersister;
        private readonly IDbItemPersister<Occurrence> occurrencePersister;
        private readonly ProductViewModelFactory viewModelFactory;
        private readonly IProductDialogStarter productDialogStarter;
        private readonly Lazy<CreateProductForOccurrenceCommand> internalCreateProductCommand;
        private readonly IProductService productService;
        private IMessenger propertyPanelMessenger;

        /// <summary>
        /// Baseline for HasChanges. It is set together with the selection in Populate and replaced
        /// by the current selection after a successful Save.
        /// </summary>
        private ProductViewModel originalSelectedProductViewModel;
        private ProductViewModel selectedProductViewModel;
        private IList<OccurrenceDisplayablePropertiesProvider> providers;
        private bool canAssignProduct;
        private bool isMultiSelecting;
        private bool swapProductCheckBoxIsChecked;
        /// <summary>
        /// When false, the selection setter does not publish PropertyHasChangedEvent. Populate
        /// clears it around its own selections so that loading the panel is not reported as an
        /// edit.
        /// </summary>
        private bool triggerHasChangesNotifications = true;
        private bool modelNameCheckBoxIsChecked;
        private bool productNameCheckBoxIsChecked;

        public ProductGroupViewModel(IDbItemPersister<Product> productPersister,
            IDbItemPersister<Occurrence> occurrencePersister, ProductViewModelFactory viewModelFactory,
            IProductDialogStarter productDialogStarter, 
            Lazy<CreateProductForOccurrenceCommand> internalCreateProductCommand, IProductService productService)
        {
            this.productPersister = productPersister;
            this.occurrencePersister = occurrencePersister;
            this.viewModelFactory = viewModelFactory;
            this.productDialogStarter = productDialogStarter;
            this.internalCreateProductCommand = internalCreateProductCommand;
            this.productService = productService;
            ProductViewModels = new ObservableCollection<ProductViewModel>();
            OpenProductCommand = new DelegateCommand(OpenProduct, CanOpenProduct);
            CreateProductCommand=new DelegateCommand(CreateProductCommandExecute, CreateProductCommandCanExecute);
        }

        public DelegateCommand OpenProductCommand { get; }
        public DelegateCommand CreateProductCommand { get; }
        public ObservableCollection<ProductViewModel> ProductViewModels { get; }

        public ProductViewModel SelectedProductViewModel
        {
            get { return selectedProductViewModel; }
            set
            {
                selectedProductViewModel = value;
                var productIsNull = value == null;
                // A null value leaves the occurrences untouched. The empty entry has a null
                // Product, so choosing it sets every occurrence's Product to null.
                if (!productIsNull) providers.ForEach(p => p.Item.Product = value.Product);
                Notify("SelectedProductViewModel");
                Notify("HasProduct");
                Notify(() => CanModifyProductName);
                Notify(() => CanModifyModelName);
                // Null selections and selections made during Populate publish nothing. User
                // choices of any entry, including the empty one, do publish.
                if (triggerHasChangesNotifications && !productIsNull)
                {
                    propertyPanelMessenger.Publish(new PropertyHasChangedEvent
                                                       {
                                                           PropertyHasChanged = true
                                                       });
                }
                RefreshCommandCanExecutes();
            }
        }

        public bool HasProduct => (SelectedProductViewModel != null) && !SelectedProductViewModel.IsEmpty;

        public bool IsMultiSelecting
        {
            get { return isMultiSelecting; }
            set
            {
                isMultiSelecting = value;
                Notify("IsMultiSelecting");
                Notify(() => CanSwapProduct);
            }
        }

        public bool CanAssignProduct
        {
            get { return canAssignProduct; }
            private set
            {
                canAssignProduct = value;
                Notify("CanAssignProduct");
                Notify(() => CanSwapProduct);
            }
        }

        public bool SwapProductCheckBoxIsChecked
        {
            get { return swapProductCheckBoxIsChecked; }
            set
            {
                swapProductCheckBoxIsChecked = value;
                Notify(() => CanSwapProduct);
                RefreshCommandCanExecutes();
            }
        }

        public bool ModelNameCheckBoxIsChecked
        {
            get { return modelNameCheckBoxIsChecked; }
            set
            {
                modelNameCheckBoxIsChecked = value;
                Notify(() => CanModifyModelName);
            }
        }

        public bool ProductNameCheckBoxIsChecked
        {
            get { return productNameCheckBoxIsChecked; }
            set
            {
                productNameCheckBoxIsChecked = value;
                Notify(() => CanModifyProductName);
            }
        }

        /// <summary>
        /// Example: with two occurrences that can all take a product, this is false until the swap
        /// checkbox is ticked. With a single occurrence, only CanAssignProduct matters.
        /// </summary>
        public bool CanSwapProduct =>
            IsMultiSelecting
                ? SwapProductCheckBoxIsChecked && CanAssignProduct
                : CanAssignProduct;

        /// <summary>
        /// In multi-select the product name is editable only after its checkbox is ticked. In both
        /// modes a real product that allows modification is required.
        /// </summary>
        public bool CanModifyProductName => IsMultiSelecting
                ? HasProduct && ProductNameCheckBoxIsChecked && SelectedProductViewModel.CanModifyProduct
                : HasProduct && SelectedProductViewModel.CanModifyProduct;

        public bool CanModifyModelName => IsMultiSelecting
                                              ? HasProduct && ModelNameCheckBoxIsChecked &&
                                                SelectedProductViewModel.CanModifyProduct
                                              : HasProduct && SelectedProductViewModel.CanModifyProduct;

        public void Populate(IEnumerable<IDisplayablePropertiesProvider> propertyProviders, IMessenger messenger)
        {
            propertyPanelMessenger = messenger;
            // The cast is applied to every provider when the list is materialized. A provider of
            // any other type throws there rather than being skipped.
            providers = propertyProviders.Cast<OccurrenceDisplayablePropertiesProvider>().AsList();
            IsMultiSelecting = providers.Count > 1;
            // All over an empty provider list yields true.
            CanAssignProduct = providers.Select(p => p.Item).All(o => o.CanAssignProduct());

            // Example: occurrences on articles 5 and 7 give a count of 2. The list then holds only
            // a fresh empty entry and no alternatives are loaded.
            var alternativeArticlesCount = providers.Select(p => p.Item.ArticleId).Distinct().Count();
            if (alternativeArticlesCount > 1)
            {
                triggerHasChangesNotifications = false;
                ProductViewModels.Clear();
                // Selection and baseline are the same instance, so HasChanges returns false right
                // after this.
                SelectedProductViewModel = originalSelectedProductViewModel = viewModelFactory.CreateEmpty();
                triggerHasChangesNotifications = true;
                // The list is cleared first, so a repeated Populate on this branch keeps a single
                // empty entry.
                ProductViewModels.Add(selectedProductViewModel);
            }
            else
            {
                PopulateComboBox();
            }
            RefreshCommandCanExecutes();
        }

        public void Reset()
        {
            // Rebuilds the list and selection from the stored providers, discarding the current
            // choice.
            Populate(providers, propertyPanelMessenger);
        }

        /// <summary>
        /// Cases: a switch between empty and non-empty counts as a change, and both empty does not.
        /// Different product ids count as a change. With the same id, the product's own IsModified
        /// flag decides.
        /// </summary>
        public bool HasChanges()
        {
            if (SelectedProductViewModel == null) return false;

            if (originalSelectedProductViewModel.IsEmpty != SelectedProductViewModel.IsEmpty) return true;
            if (SelectedProductViewModel.IsEmpty && originalSelectedProductViewModel.IsEmpty) return false;

            if (originalSelectedProductViewModel.Product.Id != SelectedProductViewModel.Product.Id) return true;
            return SelectedProductViewModel.Product.IsModified;
        }

        public bool Save()
        {
            // The product is saved first. A failure returns false before any occurrence is written
            // and leaves the baseline unchanged, so HasChanges still reports the edit.
            if (!SelectedProductViewModel.IsEmpty && SelectedProductViewModel.Product.IsModified)
                if (!productPersister.Save(selectedProductViewModel.Product)) return false;

            // This query is deferred, so IsModified is read when the persister enumerates it.
            var modifiedOccurrences = providers.Select(p => p.Item).Where(o => o.IsModified);
            if (!occurrencePersister.Save(modifiedOccurrences)) return false;

            // Taken as the new baseline after saving, so HasChanges reports false afterwards.
            originalSelectedProductViewModel = SelectedProductViewModel; //reset the modified state
            return true;
        }

        private void PopulateComboBox()
        {
            // The selection is cleared first, while the list still holds the old entries. A null
            // value skips the occurrence update and the change event.
            SelectedProductViewModel = null;
            ProductViewModels.Clear();

            var emptyViewModel = viewModelFactory.CreateEmpty();
            ProductViewModels.Add(emptyViewModel);

            var occurrences = providers.Select(odp => odp.Item).AsList();
            var alternativeProducts =
                productService.GetProductAlternativesFor(occurrences)
                    .Select(p => viewModelFactory.CreateFor(p, propertyPanelMessenger,CanAssignProduct,IsMultiSelecting));
            ProductViewModels.AddRangeUnique(alternativeProducts);

            // Distinct non-null product ids of the selected occurrences. Cast<int> unboxes the
            // int? values, which are all known to have a value here.
            var productIds =
                occurrences.Where(o => o.ProductId.HasValue).Select(o => o.ProductId).Cast<int>().Distinct().AsList();
            // Example: two occurrences both on product 12, with at least one alternative loaded,
            // select product 12. Ids 12 and 15, no ids at all, or no alternatives select the empty
            // entry.
            var hasMultipleAlternatives = productIds.Count != 1 || ProductViewModels.Except(new[] { emptyViewModel }).Empty();

            triggerHasChangesNotifications = false;

            if (!hasMultipleAlternatives) SelectedProductViewModel = originalSelectedProductViewModel = GetProductToSelect(productIds.Single());
            else SelectedProductViewModel = originalSelectedProductViewModel = emptyViewModel;

            triggerHasChangesNotifications = true;
        }

        /// <summary>
        /// Returns the entry whose product has the given id. Without an id, or when no alternative
        /// carries it, the empty entry added by PopulateComboBox is returned.
        /// </summary>
        private ProductViewModel GetProductToSelect(int? productIdOrNull)
        {
            if (!productIdOrNull.HasValue || ProductViewModels.Where(p => !p.IsEmpty).All(p => p.Product.Id != productIdOrNull.GetValueOrDefault()))
                return ProductViewModels.First(p => p.IsEmpty);
            return ProductViewModels.First(p => !p.IsEmpty && p.Product.Id == productIdOrNull.GetValueOrDefault());
        }

        /// <summary>
        /// Makes bound controls re-query CanExecute after the selection or the checkbox changes.
        /// Each of the selected entry's commands, along with this view model's own commands, is
        /// covered.
        /// </summary>
        private void RefreshCommandCanExecutes()
        {
            SelectedProductViewModel?.SetSupplierCommand.RaiseCanExecuteChanged();
            SelectedProductViewModel?.ClearSupplierCommand.RaiseCanExecuteChanged();
            SelectedProductViewModel?.SetManufacturerCommand.RaiseCanExecuteChanged();
            SelectedProductViewModel?.ClearManufacturerCommand.RaiseCanExecuteChanged();
            CreateProductCommand.RaiseCanExecuteChanged();
            OpenProductCommand.RaiseCanExecuteChanged();
        }

        private bool CanOpenProduct(object args) => SelectedProductViewModel != null && !SelectedProductViewModel.IsEmpty;

        /// <summary>
        /// Opens the product dialog for the first occurrence and passes all selected occurrences
        /// along with it.
        /// </summary>
        private void OpenProduct(object args)
        {
            var occurrences = providers.OfType<OccurrenceDisplayablePropertiesProvider>().Select(dpp => dpp.Item).ToList();
            if (occurrences.Any())
            {
                productDialogStarter.OpenProductForOccurrenceDialog(occurrences.First(), occurrences, DialogSelectionBehavior.None);
            }
        }

        /// <summary>
        /// Example: two occurrences on the same article that can both take a product, with the swap
        /// checkbox ticked, enable the command. Different articles or any occurrence that refuses a
        /// product disable it.
        /// </summary>
        private bool CreateProductCommandCanExecute(object args)
        {
            if (providers == null) return false;

            if (IsMultiSelecting && CanSwapProduct == false) return false;

            var occurrences = providers.OfType<OccurrenceDisplayablePropertiesProvider>().Select(dpp => dpp.Item).AsList();

            if (occurrences.Any(o => o.CanAssignProduct() == false)) return false;

            var articleIds = occurrences.Select(o => o.ArticleId).Distinct();
            return articleIds.ToList().Count == 1;
        }

        private void CreateProductCommandExecute(object args)
        {
            var occurrences = providers.OfType<OccurrenceDisplayablePropertiesProvider>().Select(dpp => dpp.Item).AsList();
            // Null articles are dropped before de-duplication, so the count below can be 1 even if
            // some occurrences have no article.
            var articles =
                occurrences.Select(o => o.Article)
                    .IgnoreNulls()
                    .Distinct()
                    .ToList();
            if (articles.Count() != 1) return;
            var productToCreate = internalCreateProductCommand.Value.ShowNewProductDialog(articles.Single());
            // A null result from the dialog ends the command without changes.
            if (productToCreate == null) return;

            if (productPersister.Save(productToCreate))
            {
                // The new product is marked modifiable regardless of CanAssignProduct.
                var viewModelToAdd = viewModelFactory.CreateFor(productToCreate, propertyPanelMessenger, true,IsMultiSelecting);
                ProductViewModels.Add(viewModelToAdd);
                // Selecting assigns the new product to every occurrence and publishes a change,
                // unless suppression is active.
                SelectedProductViewModel = viewModelToAdd;
                // Any difference from the baseline is saved at once and announced again, so the
                // created product is stored on the occurrences without a separate Save.
                if (HasChanges())
                {
                    Save();
                    propertyPanelMessenger.Publish(new PropertyHasChangedEvent {PropertyHasChanged = true});
                }
            }
        }
    }
}
