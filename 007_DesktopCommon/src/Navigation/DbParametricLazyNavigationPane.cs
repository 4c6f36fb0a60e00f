/*
 * Navigation pane for items of one type whose tree is rebuilt whenever the mediator reports that
 * such items were added, deleted or edited. The base class runs OnLoad on the view's Loaded
 * command and OnUnload from Unload, so the three After handlers are attached only while the tree
 * is loaded.
 */
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Infrastructure.ORM;

namespace Desktop.Common.Navigation
{
    public abstract class DbParametricLazyNavigationPane<TItem> : 
        LazyNavigationPaneViewModel<DbParametricItemTreeViewConfig>
        where TItem : DbParametricItem, new()
    {
        private readonly Mediator scope;

        protected DbParametricLazyNavigationPane(Mediator scope, IView view) : base(view)
        {
            this.scope = scope;
            this.EntityType = typeof(TItem);
        }

        protected override DbParametricItemTreeViewConfig CreateTreeViewConfiguration()
        {
            return new DbParametricItemTreeViewConfig()
            {
                Mediator = scope,
                SearchBehavior = TreeViewSearchBehavior.ShowOnDemand
            };
        }

        protected override void OnLoad()
        {
            scope.For<TItem>().Add.After += OnTreeStructureChanged;
            scope.For<TItem>().Delete.After += OnTreeStructureChanged;
            scope.For<TItem>().Edit.After += OnTreeStructureChanged;
        }

        protected override void OnUnload()
        {
            scope.For<TItem>().Add.After -= OnTreeStructureChanged;
            scope.For<TItem>().Delete.After -= OnTreeStructureChanged;
            scope.For<TItem>().Edit.After -= OnTreeStructureChanged;
        }

        private void OnTreeStructureChanged(System.Collections.Generic.IList<TItem> changes)
        {
            // The selection is captured before Unload clears the loaded state. Unload then
            // detaches the handlers, ForceReload reattaches them and reloads with a fresh
            // configuration, and RestoreSelection reselects the saved item path.
            PreserveSelection();
            Unload();
            ForceReload();
            RestoreSelection();
        }
    }
}
