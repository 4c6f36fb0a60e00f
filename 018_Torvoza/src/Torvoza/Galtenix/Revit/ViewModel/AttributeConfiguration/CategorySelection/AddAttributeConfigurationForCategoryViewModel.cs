/*
 * View model for a dialog that picks categories and subcategories for an attribute configuration.
 * On construction it subscribes to PropertyChanged on every top-level item and its direct
 * children, so any Selected change re-evaluates whether CloseCommand may run. Confirming turns the
 * selection into identifiers and passes them to the callback. Both the confirm and cancel paths
 * unsubscribe before closing so the items stop calling back into a closed dialog.
 */
using Frontend.Infrastructure.Commands;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    public class AddAttributeConfigurationForCategoryViewModel : Frontend.WPF.ViewModel.ViewModelBase
    {
        /// <summary>
        /// May be null; confirming then only unsubscribes and closes, without reporting a result.
        /// </summary>
        private readonly Action<CategorySelectionResult> okCallback;
        private readonly IFamilyCategoriesProvider provider;

        public AddAttributeConfigurationForCategoryViewModel(Action<CategorySelectionResult> okCallback, IFamilyCategoriesProvider provider)
        {
            WindowTitle = Language.Language.GetLang("LANG_CATEGORIES");

            this.okCallback = okCallback;
            this.provider = provider;
            // Must come after provider is assigned, because subscribing enumerates Items, which
            // reads provider.ViewModels.
            Load();

            SelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = true));
            DeSelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = false));
            CancelCommand = new DelegateCommand(o =>
                                                    {
                                                        UnsubscibeToEvents();
                                                        Close();
                                                    });
            CloseCommand = new DelegateCommand(ExecuteCloseCommand, CanExecuteCloseCommand);
        }

        /// <summary>
        /// Enables confirming once at least one top-level category or one of its direct children is
        /// selected; deeper levels are not inspected.
        /// </summary>
        private bool CanExecuteCloseCommand(object o)
        {
            return Items.Any(categoryViewModel => categoryViewModel.Selected || categoryViewModel.Children.Any(child => child.Selected));
        }

        private void ExecuteCloseCommand(object o)
        {
            if (okCallback != null)
            {
                var result = new List<IIdentifier>();
                Items.ForEach(categoryViewModel =>
                {
                    // Selected children win over the parent: with category A and its child B both
                    // selected, only (A, B) is added, not (A, null). The parent alone yields (A,
                    // null) only when none of its children are selected.
                    var selectedSubCategories = categoryViewModel.Children.Where(c => c.Selected).ToList();
                    if (selectedSubCategories.Any())
                    {
                        // Children of another type are dropped here without error, whereas the
                        // subscription code casts them and would throw.
                        selectedSubCategories.OfType<FamilyCategoryViewModel>().ForEach(subCategoryViewModel
                            => result.Add(new StringIdentifier(categoryViewModel.Category.Name, subCategoryViewModel.Category.Name)));
                    }
                    else if (categoryViewModel.Selected)
                    {
                        result.Add(new StringIdentifier(categoryViewModel.Category.Name, null));
                    }
                });
                okCallback(new CategorySelectionResult(new IdentifierCollection(result), true));
            }
            UnsubscibeToEvents();
            Close();
        }

        /// <summary>
        /// Read from the provider on every access. With CategoriesProvider the list is built once
        /// and cached, so subscribe and unsubscribe reach the same instances.
        /// </summary>
        public IEnumerable<FamilyCategoryViewModel> Items { get { return provider.ViewModels; } }

        public ICommand RestoreDefaultsCommand { get; private set; }
        public ICommand RestoreSystemDefaultsCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand DeSelectAllCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public string WindowTitle { get; private set; }

        private void Load()
        {
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            Items.ForEach(vm =>
                              {
                                  vm.PropertyChanged += FamilyCategoryViewModel_PropertyChanged;
                                  // Cast throws if a child is not a FamilyCategoryViewModel; only
                                  // one level of children is subscribed.
                                  vm.Children.Cast<FamilyCategoryViewModel>().ForEach(child => child.PropertyChanged += FamilyCategoryViewModel_PropertyChanged);
                              });
        }

        private void UnsubscibeToEvents()
        {
            Items.ForEach(vm =>
                              {
                                  vm.PropertyChanged -= FamilyCategoryViewModel_PropertyChanged;
                                  vm.Children.Cast<FamilyCategoryViewModel>().ForEach(child => child.PropertyChanged -= FamilyCategoryViewModel_PropertyChanged);
                              });
        }

        /// <summary>
        /// Only Selected changes matter; raising CanExecuteChanged makes WPF query
        /// CanExecuteCloseCommand again and enable or disable the confirm button.
        /// </summary>
        private void FamilyCategoryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Selected"))
            {
                ((DelegateCommand)CloseCommand).RaiseCanExecuteChanged();
            }
        }
    }
}
