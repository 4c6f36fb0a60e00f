/*
 * Serves as the base for a navigation tab whose tree shows a root node and TItem items, keeping
 * the tree's selection in step with the scope's global selections for TRootNode and TItem. Setup
 * creates the tree widget and hooks its SourceChanged event. ReloadData detaches every handler,
 * marks the tab unloaded and lets the derived tab refill the tree. When the tree reports its new
 * source, the tab counts as loaded, subscribes to both global selections, copies them into the
 * tree, and only then listens to the tree's own selection changes. Unload detaches everything
 * again.
 */
using IPaneViewModel = Desktop.Common.Panes.IPaneViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.View;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.Syntax;

namespace Desktop.Common.Navigation
{
    public abstract class BaseNavigationTabViewModel<TRootNode, TItem, TView> : BasePaneViewModel<TView>, INavigationTab, IPaneViewModel
        where TView : IView
        where TRootNode : class
        where TItem : class
    {
        private TreeViewWidgetViewModel tree;

        protected BaseNavigationTabViewModel(TView view, Mediator scope, TRootNode rootNode, IPerspectiveModule currentPerspective)
            : base(view, scope, currentPerspective)
        {
            RootNode = rootNode;
        }

        public virtual bool IsDefault
        {
            get
            {
                return false;
            }
        }

        public TreeViewWidgetViewModel TreeView
        {
            get
            {
                return tree;
            }

            private set
            {
                if (tree == value)
                {
                    return;
                }

                // Moving the SourceChanged handler from the old tree to the new one means only the
                // current tree can trigger OnSourceChanged.
                if (tree != null)
                {
                    tree.SourceChanged.RemoveHandler(OnSourceChanged);
                }

                tree = value;
                tree.SourceChanged += OnSourceChanged;
                Notify(() => TreeView);
            }
        }

        public virtual Type EntityType
        {
            get
            {
                return typeof(TItem);
            }
        }

        public bool IsItemOfTypeRootNodeInSelection
        {
            get
            {
                // True when any selected tree object's exact runtime type is TRootNode; subclasses
                // of TRootNode and RootModel.Instance do not count.
                return TreeView.Selection.Any(x => x.GetType() == typeof(TRootNode));
            }
        }

        /// <summary>
        /// Set by OnSourceChanged and cleared by ReloadData and Unload; the global selection
        /// handlers are attached only while it is true.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public Type RootNodeType => typeof(TRootNode);

        IView INavigationTab.View => View;

        public bool IsSelected { get; set; }

        protected TRootNode RootNode { get; }

        protected SelectionPreserver<TRootNode, TItem> SelectionPreserver { get; set; }

        public virtual void Focus()
        {
            // Reports the root type while a root node is globally selected, else the item type;
            // Focused below always reports the item type.
            Scope.Focus.Set(GetType(), IsRootGloballySelected() ? typeof(TRootNode) : typeof(TItem));
        }

        public void Setup()
        {
            TreeView = CreateTreeWidgetViewModel();
        }

        public void ReloadData()
        {
            // Handlers are detached before IsLoaded is cleared and the source is refreshed, so no
            // selection change is handled while the tree is refilled. OnSourceChanged reattaches
            // them.
            UnsubscribeToGlobaleEvents();
            UnsubscribeFromTreeSelectionChanged();
            IsLoaded = false;
            OnUpdateTreeViewSource();
        }

        public void Unload()
        {
            UnsubscribeToGlobaleEvents();
            UnsubscribeFromTreeSelectionChanged();
            IsLoaded = false;
        }

        public void PreserveSelection()
        {
            SelectionPreserver.PreserveSelection();
        }

        public void ClearSelection()
        {
            SelectionPreserver.ClearSelection();
        }

        public void RestoreSelection()
        {
            SelectionPreserver.RestoreSelection();
        }

        protected abstract void OnUpdateTreeViewSource();

        protected abstract TreeViewWidgetViewModel OnCreateTreeWidgetViewModel();

        /// <summary>
        /// The base rule looks only at the tab's selection state; the hideable subclass also
        /// demands visibility and IsLoaded.
        /// </summary>
        protected virtual bool CanCreateTreeView()
        {
            return IsSelected;
        }

        protected virtual void OnSubscribeToGlobalEvents()
        {
        }

        protected virtual void OnUnsubscribeToGlobalEvents()
        {
        }

        protected override void Focused()
        {
            Scope.Focus.Set(GetType(), typeof(TItem));
        }

        protected override void OnClosed()
        {
            // Closing clears both global selections for this tab's root and item types.
            Scope.For<TRootNode>().Selection.Clear();
            Scope.For<TItem>().Selection.Clear();
        }

        protected virtual TreeViewWidgetViewModel CreateTreeWidgetViewModel()
        {
            return OnCreateTreeWidgetViewModel();
        }

        protected virtual void SetRootNodeSelection(IEnumerable<object> selection)
        {
            // The selection argument is not read: the item selection is cleared, the scope gets
            // this tab's own RootNode, and focus moves to the root type.
            Scope.For<TItem>().Selection.Clear();
            Scope.For<TRootNode>().Selection.Set(RootNode);
            Scope.Focus.Set(GetType(), typeof(TRootNode));
        }

        protected virtual void SetTreeSelectionToGlobalSelection()
        {
            // Root selection takes precedence: if both root and item selections are non-empty, the
            // tree shows only RootModel.Instance. With neither, the tree gets an empty list.
            var globalRootNodeSelection = Scope.For<TRootNode>().Selection.Get();
            var globalItemSelection = Scope.For<TItem>().Selection.Get();
            if (globalRootNodeSelection.Any())
            {
                TreeView.Selection = new List<RootModel> { RootModel.Instance };
            }
            else if (globalItemSelection.Any())
            {
                TreeView.Selection = globalItemSelection.Cast<object>();
            }
            else
            {
                TreeView.Selection = new List<object>();
            }
        }

        private void OnClearSelectionInTree()
        {
            TreeView.Selection = null;
        }

        private void OnSourceChanged()
        {
            // Global selection is copied into the tree before OnSelectionChanged is attached, so
            // that assignment is neither handled here nor written back into the scope.
            IsLoaded = true;
            SubscribeToGlobalEvents();
            SetTreeSelectionToGlobalSelection();
            SubscribeToTreeSelectionChanged();
        }

        /// <summary>
        /// Redraws the tree entries of the given items (an edit changes their labels, not the
        /// tree's shape); items the tree doesn't show are skipped.
        /// </summary>
        protected void Refresh(IList<TItem> items)
        {
            foreach (var item in items)
            {
                TreeView.RefreshItem(item);
            }
        }

        protected bool IsRootGloballySelected()
        {
            return Scope.For<TRootNode>().Selection.Get().Any();
        }

        private void SubscribeToTreeSelectionChanged()
        {
            // Removing before adding keeps a single subscription even when the source changes
            // repeatedly.
            tree.SelectionChanged -= OnSelectionChanged;
            tree.SelectionChanged += OnSelectionChanged;
        }

        private void UnsubscribeFromTreeSelectionChanged()
        {
            if (tree != null)
            {
                tree.SelectionChanged.RemoveHandler(OnSelectionChanged);
            }
        }

        private void OnSelectionChanged(IEnumerable<object> selectedObjects)
        {
            // Materialised once, so the emptiness check, the type choice and the handler all see
            // the same objects.
            var globalSelectedObjects = selectedObjects.ToList();
            if (!globalSelectedObjects.Any())
            {
                OnSelectionCleared();
                OnClearSelectionInTree();
                return;
            }

            // Items win over anything else selected with them; otherwise the first object's type
            // decides.
            var selectedType = globalSelectedObjects.OfType<TItem>().Any() ? typeof(TItem) : globalSelectedObjects.First().GetType();
            // A selection whose chosen type is neither TItem, RootModel nor a TRootNode, and which
            // a derived tab doesn't handle, leaves both global selections empty.
            if (!HandleSelectionFor(selectedType, globalSelectedObjects))
            {
                Scope.For<TItem>().Selection.Clear();
                Scope.For<TRootNode>().Selection.Clear();
            }
        }

        /// <summary>
        /// Hands a tree selection of the given type to the scope: items become the item selection,
        /// the root (or a TRootNode) the root selection. False for a type this tab doesn't know, so
        /// a derived tab can handle its own kinds.
        /// </summary>
        protected virtual bool HandleSelectionFor(Type type, IEnumerable<object> selection)
        {
            if (type == typeof(TItem))
            {
                // Clearing the root selection first keeps at most one of the two global selections
                // non-empty after an item pick.
                Scope.For<TRootNode>().Selection.Clear();
                Scope.For<TItem>().Selection.Set(selection.OfType<TItem>().ToList());
                Scope.Focus.Set(GetType(), typeof(TItem));
                return true;
            }

            // Either the RootModel placeholder or any object assignable to TRootNode selects the
            // root.
            if (type == typeof(RootModel) || typeof(TRootNode).IsAssignableFrom(type))
            {
                SetRootNodeSelection(selection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The tree's selection was cleared: so are the scope's root and item selections.
        /// </summary>
        protected virtual void OnSelectionCleared()
        {
            Scope.For<TRootNode>().Selection.Clear();
            Scope.For<TItem>().Selection.Clear();
        }

        private void SubscribeToGlobalEvents()
        {
            // Detaching first makes repeated calls harmless, since each source change subscribes
            // again.
            UnsubscribeToGlobaleEvents();
            Scope.For<TRootNode>().Selection.Changed.After += OnRootNodeGlobalSelectionChanged;
            Scope.For<TItem>().Selection.Changed.After += OnItemGlobalSelectionChanged;
            OnSubscribeToGlobalEvents();
        }

        private void UnsubscribeToGlobaleEvents()
        {
            Scope.For<TItem>().Selection.Changed.After.RemoveHandler(OnItemGlobalSelectionChanged);
            Scope.For<TRootNode>().Selection.Changed.After.RemoveHandler(OnRootNodeGlobalSelectionChanged);
            OnUnsubscribeToGlobalEvents();
        }

        private void OnRootNodeGlobalSelectionChanged(IList<TRootNode> newSelection)
        {
            ThrowIfNotLoaded();
            // If the tree already holds TRootNode objects, it gets the new root objects
            // themselves; otherwise a non-empty root selection is shown as RootModel.Instance. An
            // empty root selection leaves the tree untouched.
            if (IsItemOfTypeRootNodeInSelection && newSelection.Any())
            {
                TreeView.Selection = newSelection.Cast<object>();
            }
            else if (newSelection.Any())
            {
                TreeView.Selection = new List<RootModel> { RootModel.Instance };
            }
        }

        private void OnItemGlobalSelectionChanged(IEnumerable<TItem> newSelection)
        {
            ThrowIfNotLoaded();
            // Non-empty items go into the tree. The second check then assigns again whenever the
            // tree holds no TRootNode object, which is the only way an empty item selection
            // reaches the tree.
            if (newSelection.Any())
            {
                TreeView.Selection = newSelection.Cast<object>();
            }

            if (!IsItemOfTypeRootNodeInSelection)
            {
                TreeView.Selection = newSelection.Cast<object>();
            }
        }

        private void ThrowIfNotLoaded()
        {
            // Handlers run only between OnSourceChanged and the next ReloadData or Unload; a call
            // outside that window throws InvalidOperationException.
            if (!IsLoaded)
            {
                throw new InvalidOperationException("Should not listen to events when not loaded");
            }
        }
    }
}
