/*
 * Backs a dialog where the user picks the categories to import. It lists every category returned
 * by the attribute manager, ticks those matching the reader's selected categories, and offers
 * select-all, clear-all, close and cancel commands. Close saves the names of the ticked categories
 * as the stored preference, while Cancel closes without saving.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories
{
    public class ChooseCategoriesToImportViewModel : ViewModelBase
    {
        private readonly SystemCategoriesReader systemCategoriesReader;

        public ChooseCategoriesToImportViewModel(Torvoza.Galtenix.Revit.Classes.IRevitCommandData data)
        {
            var allCategories = RevitExternalArticleAttributeManager.GetAllCategories(data);

            systemCategoriesReader = new SystemCategoriesReader(data.Document,new PreferenceProvider());
            var selectedCategories = systemCategoriesReader.SelectedCategories.ToList();
            Items = new ObservableCollection<CategoryViewModel>();
            foreach (var category in allCategories)
            {
                var viewModel = new CategoryViewModel
                {
                    Category = new Torvoza.Galtenix.Revit.Classes.CategoryRead
                    {
                        Name = category.Name
                    },
                    Selected = selectedCategories.Any(x => x.Id.IntegerValue == category.Id.IntegerValue),
                    Selectable = true,
                };
                Items.Add(viewModel);
            }

            SelectAllCommand = new DelegateCommand(o =>
                Items.ForEach(c => c.Selected = true
            ));

            DeSelectAllCommand = new DelegateCommand(o =>
                Items.ForEach(c => c.Selected = false
            ));

            CloseCommand = new DelegateCommand(o =>
            {
                // Only names are saved; on a later read they are matched by name against the
                // document's categories, so a saved name with no matching category is ignored.
                var selected = Items.Where(x => x.Selected).Select(x => x.Category.Name);
                systemCategoriesReader.SetPreference(selected);
                Close();
            });
            CancelCommand = new DelegateCommand(
                o => Close()
            );
        }

        public ICommand CloseCommand { get; }
        public ICommand SelectAllCommand { get; }
        public ICommand DeSelectAllCommand { get;}
        public ICommand CancelCommand { get; }
        /// <summary>
        /// Save-as-default and restore-defaults return null, so no action is bound to them.
        /// </summary>
        public ICommand SaveAsDefaultCommand => null;

        public ICommand RestoreDefaultsCommand => null;
        public ObservableCollection< CategoryViewModel> Items { get; set; }

       
    }
}
