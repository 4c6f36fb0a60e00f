/*
 * Lets the user pick which Revit categories are selected, showing each category with a checkbox
 * and saving the chosen set. The constructor loads the list, ticking the categories found in the
 * default set, and wires up the window's commands. Select and deselect flip the checkbox on every
 * row. Restoring defaults reloads the list from either the default or the system default set.
 * Closing saves the selection before the window shuts, while cancelling shuts it without saving;
 * saving as default is offered only to users with admin rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.DB;


namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// ViewModel class for the family category selector window.
    /// </summary>
    public class FamilyCategorySelectorViewModel : Torvoza.MVVM.ViewModelBase
    {
        private readonly IRevitCommandData data;

        public FamilyCategorySelectorViewModel(IRevitCommandData data) {
            this.data = data;
            this.Load(false);

            this.RestoreDefaultsCommand = new Torvoza.MVVM.DelegateCommand((o) =>
            {
                // The stored category setting is overwritten with an empty string and the
                // project's categories are reset before Load runs, so the rebuilt list reflects
                // both resets.
                Registry.WriteString(Registry.Key.ArticleCategories, string.Empty);
                CSProject.CurrentInstance.ResetCurrentFamilySymbolCategories();
                this.Load(false);
                });
            this.RestoreSystemDefaultsCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.Load(true); });
            this.SelectAllCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.Items.ForEach(c => c.Selected = true); });
            this.DeSelectAllCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.Items.ForEach(c => c.Selected = false); });
            this.CancelCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.Close(); });
            this.CloseCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.Save(); this.Close(); });
            // The second delegate decides whether the command can run: it is enabled only when the
            // current user's AdmRights equals 1.
            this.SaveAsDefaultCommand = new Torvoza.MVVM.DelegateCommand((o) => { this.SaveToDb(); }, (p) => { return CSProject.CurrentInstance.CurrentUser.AdmRights == 1; });
        }

        public IList<FamilyCategoryViewModel> Items { get; set; }

        public ICommand RestoreDefaultsCommand { get; private set; }

        public ICommand RestoreSystemDefaultsCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand DeSelectAllCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand SaveAsDefaultCommand { get; private set; }

        public String WindowTitle { get { return "Family Categories"; } }


        #region private variables

        #endregion

        #region private methods

        /// <summary>
        /// Builds a new list rather than editing the old one. For example, with all categories A,
        /// B, C and a default set holding B, only B's row is ticked, because rows are matched by
        /// Id.
        /// </summary>
        private void Load(bool loadSystemDefault) {
            this.Items = new List<FamilyCategoryViewModel>();
            var categories = loadSystemDefault ? RevitExternalArticleAttributeManager.GetSystemDefaultCategories(this.data.Document) : RevitExternalArticleAttributeManager.GetDefaultCategories(this.data.Document);
            foreach (var cat in RevitExternalArticleAttributeManager.GetAllCategories(data)) {
                this.Items.Add(
                    new FamilyCategoryViewModel() {
                        Selected = categories.Any(c => c.Id == cat.Id),
                        Category = cat
                    }
                );
            }
            // The Items setter raises no notification itself, so this call tells bound views that
            // the list was replaced.
            this.OnPropertyChanged("Items");
        }

        private void Save() {
            // Passes false, while SaveToDb passes true; apart from that flag, both store the same
            // selected categories.
            RevitExternalArticleAttributeManager.SetCurrentCategories(this.Items.Where(vm => vm.Selected).Select(vm => vm.Category), false);
        }

        private void SaveToDb() {
            RevitExternalArticleAttributeManager.SetCurrentCategories(this.Items.Where(vm => vm.Selected).Select(vm => vm.Category), true);   
        }

        #endregion
    }

    /// <summary>
    /// One checkbox row; Label reads Category.Name, so Category must be set before Label is read.
    /// </summary>
    public class FamilyCategoryViewModel : Torvoza.MVVM.ViewModelBase
    {
        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                // Raised on every set, so the select all and deselect all commands refresh the
                // checkboxes in the view.
                this.OnPropertyChanged("Selected");
            }
        }
        public String Label { get { return this.Category.Name; } }
        public Category Category { get; set; }

        private bool selected;
    }
}
