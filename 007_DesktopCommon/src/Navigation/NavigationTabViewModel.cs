using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The navigation tabs of a perspective (its INavigationPaneViewModelProvider's visible tabs):
    /// selecting a tab unloads the old one (keeping then clearing its selection) and sets up, loads
    /// and focuses the new one the first time.
    /// </summary>
    public class NavigationTabViewModel : ViewModelBase<NavigationTabView>, ISupportConditionalFilters
    {
        private readonly Mediator scope;
        private readonly INavigationPaneViewModelProvider paneProvider;
        private INavigationTab selectedNavigationTab;

        public NavigationTabViewModel(Mediator scope, INavigationPaneViewModelProvider paneProvider)
            : base(new NavigationTabView())
        {
            this.scope = scope;
            this.paneProvider = paneProvider;
            View.DataContext = this;
        }

        public ReadOnlyObservableCollection<INavigationTab> NavigationTabs => paneProvider.VisiblePaneViewModels;

        IView ISupportConditionalFilters.View => View;

        public INavigationTab SelectedNavigationTab
        {
            get => selectedNavigationTab;
            set
            {
                var oldTab = selectedNavigationTab;
                if (oldTab != null)
                {
                    // Kept before it is cleared and the tab unloaded: a lazy tree tab restores it
                    // when shown again.
                    oldTab.PreserveSelection();
                    oldTab.ClearSelection();
                    oldTab.Unload();
                    oldTab.IsSelected = false;
                }

                selectedNavigationTab = value;
                Notify(() => SelectedNavigationTab);
                if (value == null)
                {
                    return;
                }

                (value as NavigationTabShell)?.EnsureNavigationTabInitialized();
                value.IsSelected = true;
                if (value.IsLoaded)
                {
                    return;
                }

                // Setup builds the tree that ReloadData fills.
                value.Setup();
                value.ReloadData();
                value.Focus();
            }
        }

        /// <summary>
        /// On the first show the default tab is selected (throws when no visible tab is the default
        /// one, as the older pane did) and removals are followed from then on.
        /// </summary>
        public void SelectDefaultTab()
        {
            if (selectedNavigationTab != null)
            {
                return;
            }

            ((INotifyCollectionChanged)NavigationTabs).CollectionChanged += OnNavigationTabsChanged;
            SelectedNavigationTab = NavigationTabs.First(tab => tab.IsDefault);
        }

        /// <summary>
        /// Focus follows the selected tab's pane type and entity type.
        /// </summary>
        public void Focus()
        {
            if (selectedNavigationTab != null)
            {
                scope.Focus.Set(selectedNavigationTab.GetType(), selectedNavigationTab.EntityType);
            }
        }

        private void OnNavigationTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a removal can take the selected tab away: the first visible tab takes over.
            if ((e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
                && selectedNavigationTab != null && !NavigationTabs.Contains(selectedNavigationTab))
            {
                selectedNavigationTab.IsSelected = false;
                selectedNavigationTab.Unload();
                selectedNavigationTab = null;
                SelectedNavigationTab = NavigationTabs.FirstOrDefault();
            }
        }
    }
}
