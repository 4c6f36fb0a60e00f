/*
 * Lets the user choose which readable article responsibilities are selected and keeps that choice
 * in a registry key. Load rebuilds Items from the current user's readable responsibilities, ticks
 * those stored in the registry and snapshots the result, which IsModified compares against. Close
 * writes the ticked responsibilities back before closing, while Cancel closes without writing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.Registry;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes;
using Registry = Desktop.Common.Registry.Registry;

namespace Torvoza.Galtenix.ViewModel
{
    public class ResponsibilitySelectorViewModel : ViewModelBase
    {
        private readonly Registry.IKey regKey;

        public ResponsibilitySelectorViewModel(Registry.IKey regKeyArticleResponsibility)
        {
            regKey = regKeyArticleResponsibility;

            // Restoring defaults reloads from the registry, which discards any unsaved ticks and
            // takes a new snapshot.
            RestoreDefaultsCommand = new DelegateCommand(o =>
            {
                Load();
            });
            SelectAllCommand = new DelegateCommand(o =>
            {
                Items.ForEach(c => c.Selected = true);
            });
            DeSelectAllCommand = new DelegateCommand(o =>
            {
                Items.ForEach(c => c.Selected = false);
            });
            CancelCommand = new DelegateCommand(o =>
            {
                Close();
            });
            CloseCommand = new DelegateCommand(o =>
            {
                Save();
                Close();
            });
            SaveAsDefaultCommand = new DelegateCommand(o =>
            {
                SaveToDb();
            }, p => ProjectBase.CurrentInstance.CurrentUser.IsAdmin);

            Load();
        }

        public IList<ArticleResponsibilityViewModel> Items { get; set; }

        public ICommand RestoreDefaultsCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand DeSelectAllCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand SaveAsDefaultCommand { get; private set; }

        public string WindowTitle => "Item Responsibility filter";

        public bool IsModified
        {
            get
            {
                // Example: with readable responsibilities A, B and C and a registry holding A and
                // C, the snapshot is A=true, B=false, C=true. Ticking B makes this true, and
                // unticking it again makes it false.
                return Items.Any(item => !(selectedResponsibilities[item.Responsibility] == item.Selected));
            }
        }

        private Dictionary<string, bool> selectedResponsibilities;

        private void Load()
        {
            Items = new List<ArticleResponsibilityViewModel>();
            foreach (var resp in ProjectBase.CurrentInstance.CurrentUser.ReadableResponsibilitiesWithNames)
            {
                var model = new ArticleResponsibilityViewModel { Label = resp.Item2, Responsibility = resp.Item1 };
                Items.Add(model);
            }
            // Registry entries that match no readable responsibility are ignored, because Where
            // finds no item for them.
            Registry.ReadStringArray(regKey).ForEach(c=> Items.Where(vm => vm.Responsibility == c).ForEach(vm => vm.Selected = true));
            // ToDictionary throws on a duplicate key, so each responsibility must appear only once
            // in the readable list.
            selectedResponsibilities = Items.ToDictionary(item => item.Responsibility, item => item.Selected);
            OnPropertyChanged("Items");
        }

        private void Save()
        {
            Registry.WriteStringArray(regKey, Items.Where(vm => vm.Selected).Select(vm => vm.Responsibility).ToArray());
        }

        private void SaveToDb()
        {
        }

    }
}
