/*
 * Shows a navigation tab holding a tree of external spatial structures, visible only while the
 * visibility rule allows it. The constructor reads the rule's current visibility; while events are
 * subscribed, rule changes update IsVisible and are passed on through TabVisibilityChanged. Setup
 * creates the tree widget once the tab is visible, then hooks tree selection. Selection changes
 * are published to the mediator scope. ReloadData fetches the spatial structure on a background
 * worker and rebuilds the tree source on completion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Languages;
using Desktop.Common;
using Desktop.Common.Classification.Views;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Panes;
using Domain;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.Visibility;
using Infrastructure.Extensions;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;

namespace Desktop.Rooms.Navigation
{
    /// <summary>
    /// This view model handles the bottom left menu item and opens the IFC structure navigation.
    /// </summary>
    public class ExternalDataSourceNavigationViewModel :
        BasePaneViewModel<ClassificationTabView>,
        ISupportPreservedSelection,
        IHideableNavigationTabViewModel
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        /// <summary>
        /// Read once in the constructor and afterwards followed through VisibilityRuleChanged
        /// between OnSubscribeToEvents and OnUnsubscribeFromEvents.
        /// </summary>
        private readonly HideIfNotConnectedToIFCRule visibilityRules;
        private bool isVisible;

        public ExternalDataSourceNavigationViewModel(
            Mediator scope,
            IPerspectiveModule currentPerspective,
            IExternalDataSourceRegistry externalDataSourceRegistry) : base(new ClassificationTabView(), scope, currentPerspective)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            this.visibilityRules = new HideIfNotConnectedToIFCRule(externalDataSourceRegistry);
            IsVisible = this.visibilityRules.IsVisible;

            this.TabVisibilityChanged = new Infrastructure.Notification.WeakEvent<ObjectVisibility, INavigationTab>();
        }

        public TreeViewWidgetViewModel TreeView { get; set; }

        public bool IsDefault { get; set; }

        public Type EntityType { get; set; }

        public bool IsLoaded { get; set; }

        public bool IsSelected { get; set; }

        public Type RootNodeType { get; set; }

        public IView View
        {
            get { return base.View; }
        }

        public Infrastructure.Notification.WeakEvent<ObjectVisibility, INavigationTab> TabVisibilityChanged { get; set; }

        public bool IsVisible
        {
            get { return this.isVisible; }
            private set
            {
                // Returning early keeps property-change notifications to real changes only.
                if (this.isVisible == value)
                {
                    return;
                }

                this.isVisible = value;
                Notify(() => IsVisible);
            }
        }

        protected sealed override string PaneName
        {
            get { return Language.GetLang("LANG_IFC"); }
        }

        public void Focus()
        {
        }

        public void ReloadData()
        {
            // Hidden tabs are not loaded, and before Setup has created the tree there is nothing
            // to fill.
            if (!IsVisible || this.TreeView == null)
            {
                return;
            }

            IsLoaded = false;

            OnUpdateTreeViewSource();
        }

        public void Unload()
        {
            UnsubscribeFromTreeSelectionChanged();
        }

        public void Setup()
        {
            if (IsVisible && this.TreeView == null)
            {
                // The tree is created once, on the first Setup that runs while visible, and the
                // three notifications refresh bindings to the view, the tree and its view.
                this.TreeView = OnCreateTreeWidgetViewModel();
                Notify(() => View);
                Notify(() => TreeView);
                Notify(() => TreeView.View);

                // Handles a crash when first enabling IFC support while being in another
                // perspective that is displaying this tree view. In some cases (not always)
                // the selection event is called multiple times. As the tree view
                // is not created when not being visible the popup window is created but not shown.
                UnsubscribeFromTreeSelectionChanged();
            }

            IsLoaded = true;

            // Unload removes this handler again through UnsubscribeFromTreeSelectionChanged.
            TreeView.SelectionChanged += OnSelectionChanged;
        }

        public void PreserveSelection()
        {
        }

        public void ClearSelection()
        {
        }

        public void RestoreSelection()
        {
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            this.visibilityRules.VisibilityRuleChanged += HandleVisibilityChanges;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            this.visibilityRules.VisibilityRuleChanged -= HandleVisibilityChanges;
        }

        protected override void Focused()
        {
        }

        protected void OnUpdateTreeViewSource()
        {
            // Without a connection no worker is started and the tree keeps its current source.
            if (!this.externalDataSourceRegistry.IsConnected)
            {
                return;
            }

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += (sender, args) =>
            {
                // Runs on a worker thread; a null handler leaves args.Result null, which the
                // completion handler treats as nothing to show.
                var concept = (IExternalRoomHandler)this.externalDataSourceRegistry.GetCurrent().GetObjectHandler<Room, IExternalRoom>();
                if (concept == null)
                {
                    return;
                }

                args.Result = concept.GetSpatialStructure();
            };
            backgroundWorker.RunWorkerCompleted += (sender, args) =>
            {
                // A failure inside DoWork arrives here as args.Error, and the tree is then left as
                // it was.
                if (args.Error != null || args.Result == null)
                {
                    return;
                }

                var spatialStructures = ((IEnumerable<IExternalSpatialStructure>) args.Result).ToList();
                // Only a single root structure is shown; for example zero or two roots leave the
                // tree unchanged.
                if (spatialStructures.Count() != 1)
                {
                    return;
                }

                // Builds the root node labelled by Name, and at every level its SpatialChildren
                // sorted by Name and labelled the same way.
                TreeView.Source = spatialStructures.
                    ToTreeView().
                    WithLabel(x => x.Name).
                    RecursiveChildren(x => x.
                        SpatialChildren.
                        OrderBy(y => y.Name).
                        ToTreeView().
                        WithLabel(y => y.Name)).
                    ToList();

                // The tree is fully expanded after each reload.
                TreeView.ExpandAll();
                RestoreSelection();
            };

            backgroundWorker.RunWorkerAsync();
        }

        protected TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // Starts with an empty item list; OnUpdateTreeViewSource later replaces it through
            // Source.
            return new TreeViewWidgetViewModel(
                new TreeViewWidgetView(),
                new List<ITreeItemViewModel>(),
                UseVirtualization.EnabledWithItemContainer,
                false);
        }

        private void UnsubscribeFromTreeSelectionChanged()
        {
            var treeView = this.TreeView;
            if (treeView == null)
            {
                return;
            }

            treeView.SelectionChanged.RemoveHandler(OnSelectionChanged);
        }

        private void OnSelectionChanged(IEnumerable<object> selectedObjects)
        {
            var wrappedSelection = selectedObjects.AsList();
            // A null list clears both scoped selections.
            if (wrappedSelection == null)
            {
                Scope.For<IExternalSpatialStructure>().Selection.Clear();
                Scope.For<IExternalItem>().Selection.Clear();
            }
            else
            {
                // Only spatial structures are kept from the selection, and that one list is set
                // for both IExternalSpatialStructure and IExternalItem before focus is pointed at
                // this view model's type.
                var spatial = wrappedSelection.OfType<IExternalSpatialStructure>().AsList();

                Scope.For<IExternalSpatialStructure>().Selection.Set(spatial);
                Scope.For<IExternalItem>().Selection.Set(spatial);
                Scope.Focus.Set(GetType(), typeof(IExternalSpatialStructure));
            }
        }

        private void HandleVisibilityChanges(ObjectVisibility visibility)
        {
            // IsVisible is set before the event fires, so listeners reading it see the new value.
            IsVisible = visibility == ObjectVisibility.Visible;

            TabVisibilityChanged.Fire(visibility, this);
        }
    }
}
