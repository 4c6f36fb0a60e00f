using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Classification.Views;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;

namespace Desktop.Common.Classification.ViewModels
{
    /// <summary>
    /// Navigation tab for one classification type (the perspective's provider resolves one per
    /// type through IItemResolver, which binds the type for the constructor): the type is the root
    /// node, its entries the tree items below it.
    /// </summary>
    public sealed class ClassificationTabViewModel : BaseNavigationTabViewModel<ClassificationType, ClassificationEntry, ClassificationTabView>
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IItemCache itemCache;
        private readonly IClassificationTreeWidgetBoldManager boldManager;
        private readonly IClassificationTreeContextMenuItemsProvider contextMenuItemsProvider;

        public ClassificationTabViewModel(ClassificationType classificationType, Mediator scope, IPerspectiveModule currentPerspective,
            ISqlExecuter sqlExecuter, IItemCache itemCache, IClassificationTreeWidgetBoldManager boldManager,
            IClassificationTreeContextMenuItemsProvider contextMenuItemsProvider)
            : base(new ClassificationTabView(), scope, classificationType, currentPerspective)
        {
            this.sqlExecuter = sqlExecuter;
            this.itemCache = itemCache;
            this.boldManager = boldManager;
            this.contextMenuItemsProvider = contextMenuItemsProvider;

            // With nothing to restore the type node itself is selected; else the kept entries.
            SelectionPreserver = new SelectionPreserver<ClassificationType, ClassificationEntry>(scope,
                () => TreeView.Selection = new List<ClassificationType> { RootNode },
                selectedItems => TreeView.Selection = selectedItems);
        }

        protected override string PaneName => RootNode.Name ?? Language.GetLang("LANG_CLASSIFICATION");

        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // Articles dropped on an entry of an item classification are classified under it.
            return new ClassificationTreeWidgetViewModel(sqlExecuter, itemCache, boldManager,
                new List<ClassificationType> { RootNode }, false, contextMenuItemsProvider, null,
                RootNode.IsItemClassification ? new ItemClassificationDragAndDropManager(Scope, sqlExecuter) : null);
        }

        protected override void OnUpdateTreeViewSource()
        {
            ((ClassificationTreeWidgetViewModel)TreeView).Reload();
            RestoreSelection();
        }

        protected override void OnSubscribeToGlobalEvents()
        {
            base.OnSubscribeToGlobalEvents();
            Scope.For<ClassificationEntry>().Add.After += AfterEntriesAddedOrDeleted;
            Scope.For<ClassificationEntry>().Delete.After += AfterEntriesAddedOrDeleted;
            Scope.For<ClassificationEntry>().Edit.After += Refresh;
        }

        protected override void OnUnsubscribeToGlobalEvents()
        {
            base.OnUnsubscribeToGlobalEvents();
            Scope.For<ClassificationEntry>().Add.After -= AfterEntriesAddedOrDeleted;
            Scope.For<ClassificationEntry>().Delete.After -= AfterEntriesAddedOrDeleted;
            Scope.For<ClassificationEntry>().Edit.After -= Refresh;
        }

        /// <summary>
        /// A selected type takes priority; the entry selection is shown only when no type is
        /// selected.
        /// </summary>
        protected override void SetTreeSelectionToGlobalSelection()
        {
            if (Scope.For<ClassificationType>().Selection.Get().Any())
            {
                TreeView.Selection = new List<ClassificationType>(Scope.For<ClassificationType>().Selection.Get());
            }
            else
            {
                TreeView.Selection = Scope.For<ClassificationEntry>().Selection.Get();
            }
        }

        private void AfterEntriesAddedOrDeleted(IList<ClassificationEntry> entries)
        {
            OnUpdateTreeViewSource();
        }
    }
}
