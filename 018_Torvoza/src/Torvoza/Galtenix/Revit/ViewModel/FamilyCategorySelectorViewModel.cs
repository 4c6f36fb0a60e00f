/*
 * Backs a window for choosing family categories: it lists every category from
 * RevitExternalArticleAttributeManager.GetAllCategories and ticks those found in the current or
 * system default set. Load rebuilds Items from those sources, and the commands either reload it,
 * toggle the Selected flags, or pass the ticked categories back to the manager. Edits stay in
 * Items until CloseCommand saves them; CancelCommand discards them by closing without saving.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class FamilyCategorySelectorViewModel : ViewModelBase
    {
        private readonly IRevitCommandData data;

        public FamilyCategorySelectorViewModel(IRevitCommandData data)
        {
            this.data = data;
            Items = new ObservableCollection<FamilyCategoryViewModel>();
            // Sorting the default view by Label means any control bound to Items shows the
            // categories alphabetically, whatever order Load adds them in.
            var view = System.Windows.Data.CollectionViewSource.GetDefaultView(Items);
            view.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));

            RestoreDefaultsCommand = new DelegateCommand(o =>
            {
                // Blanks the stored category setting and resets the manager before reloading, so
                // Load(false) picks up the defaults rather than the user's last choice.
                Registry.WriteString(Registry.Key.ArticleCategories,
                    String.Empty);
                RevitExternalArticleAttributeManager.ResetCurrentFamilySymbolCategories();
                Load(false);
            });

            // Only the selection shown changes here; nothing is stored until Close.
            RestoreSystemDefaultsCommand = new DelegateCommand(o =>
            {
                Load(true);
            });

            SelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = true));
            DeSelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = false));

            CancelCommand = new DelegateCommand(o => Close());
            CloseCommand = new DelegateCommand(o =>
            {
                Save();
                Close();
            });

            SaveAsDefaultCommand = new DelegateCommand(o =>
            {
                SaveToDb();
            }, p => ProjectBase.CurrentInstance.CurrentUser.AdmRights == 1);

            Load(false);
        }

        public ObservableCollection<FamilyCategoryViewModel> Items { get; set; }

        public ICommand RestoreDefaultsCommand { get; private set; }
        public ICommand RestoreSystemDefaultsCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand DeSelectAllCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SaveAsDefaultCommand { get; private set; }

        public string WindowTitle
        {
            get { return Language.Language.GetLang("LANG_FAMILY_CATEGORIES"); }
        }

        private void Load(bool loadSystemDefault)
        {
            Items.Clear();
            var defaultCats = loadSystemDefault ? RevitExternalArticleAttributeManager.GetSystemDefaultCategories(data.Document) :RevitExternalArticleAttributeManager.GetDefaultCategories(data.Document);
            foreach (var cat in RevitExternalArticleAttributeManager.GetAllCategories(data))
            {                
                    // Each item's Category carries only the name, so Save and SaveToDb hand the
                    // manager name-only CategoryRead objects.
                    Items.Add(new FamilyCategoryViewModel(null, true, false)
                    {
                        Category = new CategoryRead { Name = cat.Name },
                        Selected = defaultCats.Any(c => c.Id == cat.Id) 
                    });
            }
            OnPropertyChanged("Items");
        }

        private void Save()
        {
            RevitExternalArticleAttributeManager.SetCurrentCategories(
                Items.Where(vm => vm.Selected).Select(vm => vm.Category),false);
        }

        private void SaveToDb()
        {
            // Same as Save except the flag is true, used for the admin-only save-as-default path.
            RevitExternalArticleAttributeManager.SetCurrentCategories(
                Items.Where(vm => vm.Selected).Select(vm => vm.Category), true);
        }
    }
}
