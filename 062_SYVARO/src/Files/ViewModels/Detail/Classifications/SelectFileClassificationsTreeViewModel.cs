/*
 * Presents all file classifications as a tree and reports the clicked item through
 * FileClassificationSelected. A double-click on the current selection raises
 * AddFileClassification. The tree widget is created once on first access of TreeView. Every access
 * of TreeView queries the service again and replaces the widget's source. This includes the
 * accesses made by ChangeSelection and OnDoubleClick.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Views.Classifications;

namespace SYVARO.Files.ViewModels.Detail.Classifications
{
    public class SelectFileClassificationsTreeViewModel : ViewModelBase<SelectFileClassificationsTreeView>
    {
        private readonly IFileClassificationService classificationService;
        public WeakEvent<FileClassification> FileClassificationSelected = new WeakEvent<FileClassification>();
        public WeakEvent<FileClassification> AddFileClassification = new WeakEvent<FileClassification>();
        private TreeViewWidgetViewModel treeView;

        public SelectFileClassificationsTreeViewModel(SelectFileClassificationsTreeView view, 
                                                  IFileClassificationService classificationService,
                                                  System.Func<FileClassification, bool> highlightLogic) : base(view)
        {
            this.classificationService = classificationService;
            View.DoubleClick += OnDoubleClick;
        }

        /// <summary>
        /// Each get rebuilds the source. Callers that read TreeView repeatedly also reload the
        /// classifications each time.
        /// </summary>
        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                // The creation and SelectionChanged subscription happen only once, so Vm_Selected
                // is never attached twice.
                if (treeView == null)
                {
                    treeView = new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>());
                    treeView.SelectionChanged += Vm_Selected;
                }

                var classifications = classificationService.GetAll();

                // Roots are classifications with no Parent, and children are matched by ParentId
                // equal to the parent's Id. Each level is ordered by Position. Root search
                // lowercases both name and term; the child level compares them as given.
                var children = RootTreeItemViewModel.Create<FileClassification>(Language.GetLang("LANG_FILE_CLASSIFICATIONS"),
                        () => classifications
                            .Where(x => x.Parent == null)
                            .OrderBy(x => x.Position)
                            .ToTreeView()
                            .WithLabel(x => x.Name)
                            .SearchBy((x, term) => x.Name.ToLower().Contains(term.ToLower()))
                            .RecursiveChildren(x => classifications
                                                    .Where(y => y.ParentId == x.Id)
                                                    .OrderBy(y => y.Position)
                                                    .ToTreeView()
                                                    .WithLabel(y => y.Name)
                                                    .SearchBy((y, term) => y.Name.Contains(term))));

                treeView.Source = children.ToList();
                return treeView;
            }
        }

        public void ChangeSelection(FileClassification obj)
        {
            // Passing null yields a list with one null entry, which the view model uses to clear
            // the tree selection after add or remove.
            TreeView.Selection = new List<object> { obj };
        }

        private void Vm_Selected(IEnumerable<object> obj)
        {
            // FirstOrDefault produces null when nothing of type FileClassification is selected,
            // and null is still fired.
            FileClassificationSelected.Fire(obj.OfType<FileClassification>().FirstOrDefault());
        }

        private void OnDoubleClick()
        {
            var selected = TreeView.Selection.OfType<FileClassification>().FirstOrDefault();
            if (selected != null)
                AddFileClassification.Fire(selected);
        }
    }
}
