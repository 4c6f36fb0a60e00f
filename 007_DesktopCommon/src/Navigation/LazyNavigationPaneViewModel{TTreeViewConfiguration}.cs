/*
 * Generic variant of the lazily loaded navigation tab in which each load hands the tree view model
 * a configuration built by CreateTreeViewConfiguration, so subclasses can supply their own
 * settings. Loading happens on the view's Loaded command or on ForceReload, both calling OnLoad
 * first (ForceReload only when unloaded). Unload tears the tree down, runs OnUnload and clears
 * IsLoaded, so subclasses can attach handlers in OnLoad and detach them in OnUnload.
 * PopulateTreeView restores the saved selection after every load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.View;
using Frontend.WPF.VisualTree;

namespace Desktop.Common.Navigation
{
    public abstract class LazyNavigationPaneViewModel<TTreeViewConfiguration>
        : PropertyChangedImpl, INavigationTab, ISupportPreservedSelection
        where TTreeViewConfiguration : LazyTreeViewConfiguration, new()
    {
        /// <summary>
        /// Ids of the last selected item and its parents; an empty selection leaves the previous
        /// list in place.
        /// </summary>
        private List<string> savedSelection = new List<string>();
        private bool isDefault;

        protected LazyNavigationPaneViewModel(IView view)
        {
            View = view;
            LoadedCommand = new DelegateCommand(OnLoadedEventFired);
        }

        public ICommand LoadedCommand { get; }

        public bool IsDefault
        {
            get => isDefault;
            private set
            {
                isDefault = value;
                Notify(nameof(IsDefault));
            }
        }

        public Type EntityType { get; protected set; }

        public bool IsLoaded { get; private set; }

        public bool IsSelected { get; set; }

        public Type RootNodeType { get; protected set; }

        public IView View { get; }

        public void PreserveSelection()
        {
            // Requires the tree view model to be present; unlike ClearSelection and
            // RestoreSelection, no null check guards this call.
            var treeView = GetTreeViewViewModel();

            var selectedItem = treeView.SelectedItem;

            if (selectedItem != null)
            {
                savedSelection = treeView
                    .GetSelectedItemIdAndParentIdsRecursive(selectedItem)
                    .ToList();
            }
        }

        public void ClearSelection()
        {
            var selectedItem = GetTreeViewViewModel()?.SelectedItem;

            if (selectedItem != null)
            {
                selectedItem.IsSelected = false;
            }
        }

        public void RestoreSelection()
        {
            GetTreeViewViewModel()?.ExpandAndSelectChild(savedSelection);
        }

        public void Focus()
        {
            // Skipped until the tab has loaded its tree.
            if (!IsLoaded)
                return;
            GetTreeViewViewModel()
                .Focus();
        }

        public abstract string Title { get; }

        public void ReloadData()
        {
            // Intentionally left empty.
        }

        public void ForceReload()
        {
            // What Unload detached through OnUnload is attached again, as on a Loaded event.
            if (!IsLoaded)
                OnLoad();
            PopulateTreeView(CreateTreeViewConfiguration());
        }

        public void Unload()
        {
            if (!IsLoaded)
                return;
            // The tree is unloaded before OnUnload runs, and IsLoaded is cleared last so a later
            // ForceReload sees the tab as unloaded and calls OnLoad again.
            GetTreeViewViewModel().Unload();
            OnUnload();
            IsLoaded = false;
        }

        public virtual void Setup()
        {
            // Intentionally left empty. Meant to be overridden when needed.
        }

        public void Configure(IsDefault isDefault)
        {
            this.IsDefault = isDefault == Desktop.Common.Navigation.IsDefault.Yes;
        }

        protected virtual void OnLoad()
        {
            // Intentionally left empty. Meant to be overridden when needed.
        }

        protected virtual void OnUnload()
        {
            // Intentionally left empty. Meant to be overridden when needed.
        }

        /// <summary>
        /// Called once per load, so each Load receives a fresh configuration; the default uses the
        /// parameterless constructor the type constraint requires.
        /// </summary>
        protected virtual TTreeViewConfiguration CreateTreeViewConfiguration()
        {
            return new TTreeViewConfiguration();
        }

        protected LazyTreeViewViewModel<TTreeViewConfiguration> GetTreeViewViewModel()
        {
            // The casts throw InvalidCastException when View is not a UserControl; a null
            // DataContext yields null, which RestoreSelection and ClearSelection tolerate.
            return (LazyTreeViewViewModel<TTreeViewConfiguration>)((FrameworkElement)((UserControl)View).FindVisualChild<UserControl>())
                .DataContext;
        }

        private void OnLoadedEventFired(object unused)
        {
            OnLoad();
            PopulateTreeView(CreateTreeViewConfiguration());
        }

        private void PopulateTreeView(TTreeViewConfiguration configuration)
        {
            if (IsLoaded)
                return;
            // Set before loading so repeated Loaded events or ForceReload calls on a loaded tab
            // return early without loading again; RestoreSelection then reselects the saved path
            // in the new tree.
            IsLoaded = true;
            var vm = GetTreeViewViewModel();
            vm.Load(configuration);
            RestoreSelection();
        }
    }
}
