/*
 * Dialog view model for editing a set of file classifications. A tree on one side offers
 * candidates and a list on the other holds the working selection. The selection starts as a copy
 * of startingSelection and is changed by Add, Remove and double-clicks on either control. It is
 * handed to the callback only when Ok is pressed. Cancel closes without calling the callback.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.ViewModel;
using SYVARO.Files.Views.Classifications;

namespace SYVARO.Files.ViewModels.Detail.Classifications
{
    public class SelectFileClassificationsViewModel : ViewModelBase<SelectFileClassificationsView>
    {
        private readonly System.Action<IEnumerable<FileClassification>> callback;
        private IEnumerable<FileClassification> selection;
        /// <summary>
        /// The item last clicked in the tree, and the candidate for View_Add; it is reset to null
        /// after each add or remove.
        /// </summary>
        private FileClassification selectedClassification;

        public SelectFileClassificationsViewModel(SelectFileClassificationsView view,
                                                IFileClassificationService classificationService,
                                                IEnumerable<FileClassification> startingSelection,
                                                System.Action<IEnumerable<FileClassification>> callback) : base(view)
        {
            selection = startingSelection.ToList();

            TreeView = new SelectFileClassificationsTreeViewModel(new SelectFileClassificationsTreeView(), classificationService,
                                                            c => selection.Any(x => x.Id == c.Id));
            TreeView.FileClassificationSelected += TreeView_FileClassificationSelected;
            // Double-clicking a tree item adds it directly. Distinct here relies on Equals, while
            // CanAdd compares by Id. The lambda uses Selected, which is assigned below but before
            // any double-click can fire.
            TreeView.AddFileClassification +=
                x =>
                {
                    selection = selection.Concat(new List<FileClassification> { x }).Distinct().ToList();
                    Selected.ChangeList(selection);
                };

            Selected = new FileClassificationsListViewModel(new FileClassificationsListView());
            Selected.ChangeList(selection);

            Selected.SelectionChanged += () =>
            {
                Notify(() => CanRemove);
            };
            // Double-clicking a listed item rebuilds the selection through RemoveAll with the
            // current list selection, then refreshes the list and both flags.
            Selected.DoubleClick += () =>
            {
                selection = selection.RemoveAll(x => x.Equals(Selected.Selection)).Distinct().ToList();
                Selected.ChangeList(selection);

                Notify(() => CanAdd);
                Notify(() => CanRemove);
            };

            View.Ok += View_Ok;
            View.Cancel += View_Cancel;
            View.Add += View_Add;
            View.Remove += View_Remove;
            
            this.callback = callback;
        }

        public SelectFileClassificationsTreeViewModel TreeView { get; private set; }
        public FileClassificationsListViewModel Selected { get; private set; }

        public bool CanAdd
        {
            get
            {
                // For example, with selection holding Id 5, clicking the tree item with Id 5 makes
                // CanAdd false and clicking Id 7 makes it true.
                return selectedClassification != null &&
                       selection.All(x => x.Id != selectedClassification.Id);
            }
        }
        public bool CanRemove
        {
            get
            {
                return Selected.Selection != null;
            }
        }

        private void TreeView_FileClassificationSelected(FileClassification obj)
        {
            selectedClassification = obj;
            Notify(() => CanAdd);
            Notify(() => CanRemove);
        }
        
        private void View_Cancel()
        {
            View.Close();
        }
        private void View_Ok()
        {
            callback(selection);
            View.Close();
        }

        private void View_Remove()
        {
            // Clears the tree choice as well, so CanAdd cannot refer to an item from before the
            // removal.
            selection = selection.RemoveAll(x => x.Equals(Selected.Selection)).ToList();
            selectedClassification = null;
            Selected.ChangeList(selection);
            TreeView.ChangeSelection(selectedClassification);
        }

        private void View_Add()
        {
            // After the add, the tree selection is reset to null and fires
            // FileClassificationSelected(null), which turns CanAdd off until a new tree click.
            selection = selection.Concat(new List<FileClassification> { selectedClassification }).Distinct().ToList();
            selectedClassification = null;
            Selected.ChangeList(selection);
            TreeView.ChangeSelection(selectedClassification);
        }
    }
}
