/*
 * Hosts the navigation pane: a search pane plus the tab view models offered by the pane provider,
 * one of them selected at a time. When it is shown with no tab selected, it builds the search
 * pane, selects the provider's default tab and starts watching the provider's collection.
 * Switching tabs preserves and clears the old tab's selection and unloads it. The new tab is then
 * set up and reloaded unless it reports itself loaded. If the selected tab is removed from the
 * collection, the first remaining tab takes over.
 */
using IPaneViewModel = Desktop.Common.Panes.IPaneViewModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Notification;
using Desktop.Common.Search;
using Desktop.Common.ViewModels;
using Domain;
using Frontend.Controls.WPF.NavigationPane;
using Frontend.WPF.StaticAvailability;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Navigation
{
    /// <summary>
    ///     Represents the navigation pane. It manages the subpanes
    ///     that are displayed within.
    /// </summary>
    public class ItemsNavigationPaneViewModel : BasePaneViewModel<NavigationPaneView>
    {
        /// <summary>
        /// These four are only handed on to the search pane built in SetupSearchPane.
        /// </summary>
        private readonly Domain.IUser user;

        private readonly ISqlExecuter executer;

        private readonly ISearchColumnDefinitionBuilder definitionBuilder;

        private readonly IItemPropertyMapperFactory mapperFactory;

        private readonly INavigationPaneViewModelProvider paneProvider;

        /// <summary>
        /// Nothing means no tab is selected, and OnShown uses that to detect the first showing.
        /// </summary>
        private Maybe<IPaneViewModel> selectedNavigationPane;

        public ItemsNavigationPaneViewModel(
            Mediator scope,
            INavigationPaneViewModelProvider paneProvider,
            IUser user,
            ISqlExecuter executer,
            ISearchColumnDefinitionBuilder definitionBuilder,
            IItemPropertyMapperFactory mapperFactory)
            : base(new NavigationPaneView(), scope)
        {
            this.paneProvider = paneProvider;
            this.user = user;
            this.executer = executer;
            this.definitionBuilder = definitionBuilder;
            this.mapperFactory = mapperFactory;
            CanClosePane = false;
        }

        public ReadOnlyObservableCollection<IPaneViewModel> NavigationPanes
        {
            get
            {
                // This is the provider's read-only collection. OnShown casts it to
                // INotifyCollectionChanged because ReadOnlyObservableCollection exposes
                // CollectionChanged publicly only through that interface.
                return paneProvider.VisiblePaneViewModels;
            }
        }

        public ItemSearchPaneViewModel SearchPane { get; private set; }

        public IPaneViewModel SelectedNavigationPane
        {
            get
            {
                return selectedNavigationPane.HasValue ? selectedNavigationPane.Value : null;
            }

            set
            {
                // The old pane's selection is preserved and then cleared, and the pane is unloaded
                // before the new pane takes over, so global selection events stop reaching it.
                var oldSelection = selectedNavigationPane;
                if (oldSelection.HasValue)
                {
                    PreserveTabSelection(oldSelection.Value);
                    oldSelection.Value.Unload();
                    oldSelection.Value.IsSelected = false;
                }

                // Null leaves no tab selected, after the old one has already been torn down.
                selectedNavigationPane = value == null ? Maybe<IPaneViewModel>.Nothing : new Maybe<IPaneViewModel>(value);
                if (!selectedNavigationPane.HasValue)
                {
                    return;
                }

                selectedNavigationPane.Value.IsSelected = true;
                // A tab reporting IsLoaded keeps its state. Otherwise Setup must come before
                // ReloadData: for the navigation tab base, Setup creates the tree whose
                // SourceChanged marks the tab loaded once ReloadData refills it.
                if (selectedNavigationPane.Value.IsLoaded)
                {
                    return;
                }

                selectedNavigationPane.Value.Setup();
                selectedNavigationPane.Value.ReloadData();
                selectedNavigationPane.Value.Focus();
            }
        }

        protected sealed override string PaneName
        {
            get
            {
                return Language.GetLang("LANG_NAVIGATION_PANE");
            }
        }

        protected override void Focused()
        {
            // Focus goes to the selected tab's type and entity type, except while the search box
            // has keyboard focus. The cast requires SearchPane.View to stay the SearchPaneView
            // built in SetupSearchPane.
            if (!((SearchPaneView)SearchPane.View).SearchBox.IsFocused && selectedNavigationPane.HasValue)
            {
                Scope.Focus.Set(selectedNavigationPane.Value.GetType(), selectedNavigationPane.Value.EntityType);
            }
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Setup runs only while no tab is selected, and SetDefaultSelectedPane then selects
            // one, so later showings return here.
            if (!IsLoadingForTheFirstTime())
            {
                return;
            }

            SetupSearchPane();
            SetDefaultSelectedPane();
            ((INotifyCollectionChanged)NavigationPanes).CollectionChanged += NavigationPanesOnCollectionChanged;
        }

        private static void ClearSelectionInOldTab(ISupportPreservedSelection viewModel)
        {
            viewModel.ClearSelection();
        }

        private static void PreserveSelectionInOldTab(ISupportPreservedSelection viewModel)
        {
            viewModel.PreserveSelection();
        }

        private static bool SupportsPreservedSelection(IPaneViewModel viewModel)
        {
            return viewModel is ISupportPreservedSelection;
        }

        private static void PreserveTabSelection(IPaneViewModel oldSelection)
        {
            if (!SupportsPreservedSelection(oldSelection))
            {
                return;
            }

            // Preserve comes before clear; the reverse order would store an already emptied
            // selection.
            PreserveSelectionInOldTab((ISupportPreservedSelection)oldSelection);
            ClearSelectionInOldTab((ISupportPreservedSelection)oldSelection);
        }

        private bool IsLoadingForTheFirstTime()
        {
            return !selectedNavigationPane.HasValue;
        }

        private void NavigationPanesOnCollectionChanged(
            object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            SetNewSelectedPaneIfOldPaneWasRemoved(notifyCollectionChangedEventArgs);
        }

        private void SetDefaultSelectedPane()
        {
            // First throws InvalidOperationException when no pane reports IsDefault.
            SelectedNavigationPane = NavigationPanes.First(pane => pane.IsDefault);
        }

        private void SetNewSelectedPaneIfOldPaneWasRemoved(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Only Reset and Remove are checked; other collection actions leave the selection as
            // it is.
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Reset
                || notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                // Reset carries no OldItems, so the collection is searched for the selected tab;
                // Remove lists the removed tabs. For example, removing tab B while B is selected
                // unloads B and selects the first remaining tab, and the setter then treats B as
                // the old tab and preserves and clears its selection. First throws if the
                // collection is left empty.
                if (notifyCollectionChangedEventArgs.OldItems == null
                    ? !NavigationPanes.Contains(SelectedNavigationPane)
                    : notifyCollectionChangedEventArgs.OldItems.Cast<IPaneViewModel>().Contains(SelectedNavigationPane))
                {
                    SelectedNavigationPane.IsSelected = false;
                    SelectedNavigationPane.Unload();
                    SelectedNavigationPane = NavigationPanes.First();
                }
            }
        }

        private void SetupSearchPane()
        {
            var searchViewModel = new ItemSearchPaneViewModel(Scope, user, executer, definitionBuilder, mapperFactory);
            var searchView = new SearchPaneView { DataContext = searchViewModel };
            searchViewModel.View = searchView;
            searchViewModel.Initialize();
            SearchPane = searchViewModel;
        }
    }
}
