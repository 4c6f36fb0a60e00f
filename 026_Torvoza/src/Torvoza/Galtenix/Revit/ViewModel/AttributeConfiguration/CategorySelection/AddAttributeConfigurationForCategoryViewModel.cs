/*
 * View model for a category selection dialog that shows the provider's category tree and reports
 * the chosen categories and subcategories. The constructor subscribes to PropertyChanged on every
 * top-level item and its direct children. Any change to Selected then re-evaluates whether the OK
 * (Close) command can run. Both OK and Cancel remove those handlers before closing. OK also
 * converts the selection into an IdentifierCollection and hands it to okCallback.
 */
namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration.CategorySelection
{
    using Language = Languages.Language;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using Domain;

    using Frontend.Infrastructure.Commands;
    using Frontend.WPF.PropertyChanged;
    using Frontend.WPF.ViewModel;

    using Infrastructure.Extensions;

    using Languages;

    using Torvoza.Galtenix.View;

    using ICategoryConfigurationGroup = Torvoza.Galtenix.Addins.Syncing.ICategoryConfigurationGroup;

    public class AddAttributeConfigurationForCategoryViewModel : ViewModelBase
    {
        /// <summary>
        /// May be null; OK then closes the dialog without reporting a selection.
        /// </summary>
        private readonly Action<CategorySelectionResult> okCallback;

        private readonly IFamilyCategoriesProvider provider;

        public AddAttributeConfigurationForCategoryViewModel(Action<CategorySelectionResult> okCallback, IFamilyCategoriesProvider provider)
        {
            WindowTitle = Language.GetLang("LANG_CATEGORIES");
            this.okCallback = okCallback;
            this.provider = provider;

            // Must run before the user interacts, because the Close command's enabled state is
            // refreshed only through these subscriptions.
            this.Load();

            // Sets Selected on top-level categories only; subcategories keep their state. Each
            // assignment raises PropertyChanged, which refreshes the Close command.
            this.SelectAllCommand =
                new DelegateCommand(
                    o =>
                        this.Items.ForEach(
                            c =>
                                {
                                    c.Selected = true;
                                }));

            this.DeSelectAllCommand = new DelegateCommand(o => this.Items.ForEach(c => { c.Selected = false; }));

            // Cancel never calls okCallback, so the caller gets no result.
            this.CancelCommand = new DelegateCommand(
                o =>
                {
                    this.UnsubscibeToEvents();
                    this.Close();
                });

            this.CloseCommand = new DelegateCommand(this.ExecuteCloseCommand, this.CanExecuteCloseCommand);
        }

        /// <summary>
        /// Enabled when any top-level category or one of its direct children is selected; deeper
        /// levels are not inspected.
        /// </summary>
        private bool CanExecuteCloseCommand(object o)
        {
            return this.Items.Any(categoryViewModel => categoryViewModel.Selected || categoryViewModel.Children.Any(child => child.Selected));
        }

        private void ExecuteCloseCommand(object o)
        {
            if (this.okCallback != null)
            {
                List<Integration.Concepts.IIdentifier> result = new List<Integration.Concepts.IIdentifier>();
                this.Items.ForEach(
                    categoryViewModel =>
                        {
                            // Selected children take precedence over the parent's own flag. If
                            // category A is selected and its child B is selected, only (A, B) is
                            // emitted and (A, null) is not. An A with no selected children yields
                            // (A, null) only when A itself is selected.
                            List<IHaveChildren> selected = categoryViewModel.Children.Where(c => c.Selected).ToList();

                            if (selected.Any())
                            {
                                // Only children that are FamilyCategoryViewModel contribute; other
                                // IHaveChildren entries are skipped.
                                selected.OfType<FamilyCategoryViewModel>()
                                    .ForEach(
                                        subCategoryViewModel =>
                                            {
                                                result.Add(new Integration.Concepts.Configurations.StringIdentifier(categoryViewModel.Category.Name, subCategoryViewModel.Category.Name));
                                            });
                            }
                            else
                            {
                                if (categoryViewModel.Selected)
                                {
                                    result.Add(new Integration.Concepts.Configurations.StringIdentifier(categoryViewModel.Category.Name, null));
                                }
                            }
                        });

                this.okCallback(new CategorySelectionResult(new Integration.Concepts.IdentifierCollection(result), true));
            }

            this.UnsubscibeToEvents();
            this.Close();
        }

        /// <summary>
        /// Subscribe and unsubscribe both enumerate this property, so detaching handlers relies on
        /// the provider returning the same instances every time.
        /// </summary>
        public IEnumerable<FamilyCategoryViewModel> Items => this.provider.ViewModels;

        public ICommand RestoreDefaultsCommand { get; private set; }

        public ICommand RestoreSystemDefaultsCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand DeSelectAllCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        
        public string WindowTitle { get; private set; }

        private void Load()
        {
            this.SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            this.Items.ForEach(
                vm =>
                    {
                        vm.PropertyChanged += this.FamilyCategoryViewModel_PropertyChanged;
                        // Treats Children as a list of FamilyCategoryViewModel and wires only this
                        // one level below the top.
                        ListExtensions.Cast<FamilyCategoryViewModel>((IList)vm.Children).ForEach(child => { child.PropertyChanged += this.FamilyCategoryViewModel_PropertyChanged; });
                    });
        }

        private void UnsubscibeToEvents()
        {
            this.Items.ForEach(
                vm =>
                {
                    vm.PropertyChanged -= this.FamilyCategoryViewModel_PropertyChanged;
                    ListExtensions.Cast<FamilyCategoryViewModel>((IList)vm.Children).ForEach(child => { child.PropertyChanged -= this.FamilyCategoryViewModel_PropertyChanged; });
                });
        }
        
        private void FamilyCategoryViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; the cast holds because the constructor always
            // assigns a DelegateCommand to CloseCommand.
            if (e.PropertyName.Equals("Selected"))
            {
                ((DelegateCommand)this.CloseCommand).RaiseCanExecuteChanged();
            }
        }
    }
}
