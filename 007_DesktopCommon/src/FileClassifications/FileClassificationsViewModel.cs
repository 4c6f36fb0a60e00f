/*
 * Pane that shows the project's file classifications as a searchable tree, with an extra node for
 * uncategorized files at the end, and keeps the tree selection and the mediator scope selections
 * in step. Tree clicks go through VmSelected into the scope, which chooses between the
 * FileClassification, UncategorizedFileClassification or project selection; scope changes come
 * back through OnFileClassificationChanged into the tree. When the classification service reports
 * new content, Refresh drops the widget so that the TreeView getter builds it again from service
 * data.
 */
using Desktop.Common.MainViews;
using Desktop.Common.Panes;

namespace Desktop.Common.FileClassifications;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Domain;
using Domain.Services;
using Domain.Services.Files;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using EnumerableExtensions = Infrastructure.Extensions.EnumerableExtensions;
using Language = Languages.Language;

public class FileClassificationsViewModel : BasePaneViewModel<FileClassificationsView>
{
    private readonly IFileClassificationService fileClassificationService;
    private readonly ProjectEntity project;
    private IEnumerable<FileClassification> classifications;
    private TreeViewWidgetViewModel treeView;

    public FileClassificationsViewModel(Mediator scope, IFileClassificationService fileClassificationService, ProjectEntity project, IPerspectiveModule module) : base(new FileClassificationsView(), scope, module)
    {
        this.fileClassificationService = fileClassificationService;
        this.project = project;
        CanClosePane = false;
    }

    public TreeViewWidgetViewModel TreeView
    {
        get
        {
            // The widget and its selection handler are created only once, but every read of
            // TreeView below refetches the classifications and replaces the tree source.
            if (this.treeView == null)
            {
                this.treeView = new TreeViewWidgetViewModel(new TreeViewWidgetView(), new List<ITreeItemViewModel>(), UseVirtualization.No);

                // Initialize SelectionChanged Event
                this.treeView.SelectionChanged = this.treeView.SelectionChanged + this.VmSelected;
            }

            this.classifications = this.fileClassificationService.GetAll();
            // Roots are classifications without a Parent; every level is ordered by Position, then
            // Id, labelled with Name, and matched by a case-insensitive substring search on Name.
            var viewModels = RootTreeItemViewModel.Create<FileClassification>(Title.PaneName, () => this.classifications.Where(x => x.Parent == null).OrderBy(x => x.Position).ThenBy(x => x.Id).ToTreeView(null).WithLabel(x => x.Name).SearchBy((x, term) => x.Name.Contains(term, StringComparison.CurrentCultureIgnoreCase)).RecursiveChildren(x => x.Subclassifications.OrderBy(y => y.Position).ThenBy(y => y.Id).ToTreeView(null).WithLabel(y => y.Name).SearchBy((y, term) => y.Name.Contains(term, StringComparison.CurrentCultureIgnoreCase)))).ToList();
            // The uncategorized node is always placed after all classification roots.
            this.treeView.Source = viewModels.Concat(Enumerable.Repeat(CreateUncategorizedFileClassification(), 1));

            ReadOnlyCollection<FileClassification> selection = this.Scope.For<FileClassification>().Selection.Get();
            // An existing scope selection is restored; otherwise the first leaf item is selected.
            if (selection.Any())
            {
                this.treeView.Selection = selection;
            }
            else
            {
                this.treeView.SelectFirstLeafItem();
            }

            return this.treeView;
        }
    }

    protected sealed override string PaneName => Language.GetLang("LANG_MIDAFEN_FOLDERS_CATEGORY");

    public void OnFileClassificationChanged(IEnumerable<FileClassification> changedClassifications)
    {
        // Null or empty changes are ignored, so clearing the scope selection does not clear the
        // tree.
        if (changedClassifications == null)
        {
            return;
        }

        var list = changedClassifications.ToList();
        if (list.Any())
        {
            this.treeView.Selection = list;
        }
    }

    protected override void OnSubscribeToEvents()
    {
        base.OnSubscribeToEvents();
        this.fileClassificationService.FileClassificationServiceContentChanged += this.OnFileClassificationServiceContentChanged;
        this.Scope.For<FileClassification>().Selection.Changed.After += this.OnFileClassificationChanged;
    }

    protected override void OnUnsubscribeFromEvents()
    {
        base.OnUnsubscribeFromEvents();
        this.fileClassificationService.FileClassificationServiceContentChanged -= this.OnFileClassificationServiceContentChanged;
        this.Scope.For<FileClassification>().Selection.Changed.After -= this.OnFileClassificationChanged;
    }

    protected override void Focused()
    {
        Scope.Focus.Set<FileClassificationsViewModel>();
    }

    private static BaseTreeItemViewModel<UncategorizedFileClassification> CreateUncategorizedFileClassification(ITreeItemViewModel parent = null)
    {
        // The caption is a delegate, so the label text is looked up each time the decorator asks
        // for it, while FullName keeps the text from creation time.
        Func<string> caption = () => $"[{Language.GetLang("LANG_UNCATEGORIZED")}]";
        var vm =
            new BaseTreeItemViewModel<UncategorizedFileClassification>(
                new() { FullName = caption() },
                new BaseTreeViewItemView(),
                false)
            {
                Parent = parent,
            };
        vm.Decorate(
            new CustomLabelTreeViewDecorator<UncategorizedFileClassification>(
                vm,
                (UncategorizedFileClassification classification) => caption()));

        return vm;
    }

    private void VmSelected(IEnumerable<object> obj)
    {
        var enumerable = obj as object[] ?? obj.ToArray();
        if (enumerable.Length == 0)
        {
            this.Scope.For<FileClassification>().Selection.Clear();
            this.Scope.For<UncategorizedFileClassification>().Selection.Clear();
            return;
        }

        // A mixed selection counts as classifications only: its uncategorized items are dropped
        // and the uncategorized scope selection is cleared.
        var fileClassifications = enumerable.OfType<FileClassification>().ToList();
        var uncategorizedFileClassifications = enumerable.OfType<UncategorizedFileClassification>().ToList();
        if (fileClassifications.Any())
        {
            // The two classification selections are kept exclusive, so setting one clears the
            // other.
            if (this.Scope.For<UncategorizedFileClassification>().Selection.Get().Any())
            {
                this.Scope.For<UncategorizedFileClassification>().Selection.Clear();
            }

            this.Scope.For<FileClassification>().Selection.Set(fileClassifications);
            this.Scope.Focus.Set<FileClassificationsViewModel, FileClassification>();
            return;
        }

        if (uncategorizedFileClassifications.Any())
        {
            if (this.Scope.For<FileClassification>().Selection.Get().Any())
            {
                this.Scope.For<FileClassification>().Selection.Clear();
            }

            this.Scope.For<UncategorizedFileClassification>().Selection.Set(uncategorizedFileClassifications);
            this.Scope.Focus.Set<FileClassificationsViewModel, UncategorizedFileClassification>();
            return;
        }

        // Reached when the tree selection holds items of neither type; the selection then falls
        // back to the project, which DownloadFileClassificationDocumentsCommand treats as a
        // request to download everything.
        this.Scope.For<FileClassification>().Selection.Clear(this);
        this.Scope.For<UncategorizedFileClassification>().Selection.Clear();
        this.Scope.For<ProjectEntity>().Selection.Set(this.project);
    }

    private void Refresh()
    {
        // Clearing the field makes the next TreeView read build a new widget; the line after
        // Notify uses this.treeView, so it depends on that read having happened.
        this.treeView = null;
        this.Notify(() => this.TreeView);
        this.treeView.Selection = this.Scope.For<FileClassification>().Selection.Get();
    }

    private void OnFileClassificationServiceContentChanged()
    {
        this.Refresh();
    }
}
