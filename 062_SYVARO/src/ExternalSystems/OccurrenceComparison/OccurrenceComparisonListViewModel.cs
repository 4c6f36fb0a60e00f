/*
 * Lists comparison rows for whatever linked items or external articles are currently selected in
 * the shared scope, and only while the external data source registry reports a connection. A
 * selection change builds row view models through the row provider inside an asyncHelper
 * background callback, and Items is replaced in the completion callback. Selecting rows here
 * pushes either their occurrences and match results or their external instances back into the
 * scope, then moves focus to this list. Connection changes reload the list. Every constructor
 * subscription is undone in OnUnsubscribeFromEvents.
 */
using Desktop.Common.Perspective;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.Multithreading;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SYVARO.ExternalSystems.OccurrenceComparison.Rows;
using SYVARO.ExternalSystems.OccurrenceComparison.Rows.RowImplementations;
using Desktop.Common.Notification;
using Desktop.Common.Lists;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Article = Domain.Article;
using Room = Domain.Room;

namespace SYVARO.ExternalSystems.OccurrenceComparison
{
    /// <summary>
    /// Rows are typed on Room, so the default columns come from Room properties, while the
    /// comparison columns read counts and status from the row view models.
    /// </summary>
    public class OccurrenceComparisonListViewModel : ListViewModel<Room, BaseRowViewModel<Room>>
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly IAsyncHelper asyncHelper;
        private readonly IOccurrenceMatchResultRowViewModelProvider rowProvider;
        private readonly ICustomSorterProvider sortingProvider;

        private bool isConnected;
        /// <summary>
        /// Last selection handed to SelectionChanged; it stays null until the first selection,
        /// which OnDoubleClick must tolerate.
        /// </summary>
        private IList<BaseRowViewModel<Room>> selection;

        public OccurrenceComparisonListViewModel
        (
            Mediator scope,
            Func<PerspectiveTypes> getCurrentPerspective,
            IOccurrenceMatchResultRowViewModelProvider rowProvider,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration,
            IAsyncHelper asyncHelper)
            : base
            (
                scope,
                configuration,
                ProjectBase.CurrentInstance,
                new SqlExecuter(ErrorHandling.MessageBox)
            )
        {
            this.GetCurrentPerspective = getCurrentPerspective;
            this.rowProvider = rowProvider;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.asyncHelper = asyncHelper;

            // Takes the current connection state up front, because ConnectionChanged only reports
            // later transitions.
            this.IsConnected = externalDataSourceRegistry.IsConnected;
            this.externalDataSourceRegistry.ConnectionChanged += ConnectedChanged;

            sortingProvider = new OccurrenceComparisionListCustomSorterProvider();

            // Linked-item selection drives the main load path. External article selection builds
            // rows for unlinked items. Selecting an ArticleLevel empties the list.
            this.Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Changed.After += OnLinkedItemSelectionChanged;
            this.SelectionEventHandler.Add<IExternalArticle>(OnExternalArticleSelectionChanged);
            this.SelectionEventHandler.Add<ArticleLevel>(selection => ClearThisList());

            Initialize();

            var cd = new List<GridListColumnDefinition>();
            cd.Add(new GridListColumnDefinition("Icon", string.Empty, ListViewColumnDataFormat.Icon, 35, ListViewColumnIncludeOption.OptionalAlwaysVisible)
            {
                GroupName = "BIM",
                IsIncluded = true,
                DefaultPosition = 0
            });

            cd.Add(new GridListColumnDefinition("CountInDb", Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_DATABASE"), ListViewColumnDataFormat.Integer, 100, ListViewColumnIncludeOption.OptionalAlwaysVisible) { GroupName = "BIM", IsIncluded = true });
            cd.Add(new GridListColumnDefinition("CountInModel", Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_MODEL"), ListViewColumnDataFormat.Integer, 100, ListViewColumnIncludeOption.OptionalAlwaysVisible) { GroupName = "BIM", IsIncluded = true });
            cd.Add(new GridListColumnDefinition("StatusCode", Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_CODE"), ListViewColumnDataFormat.Integer, 40, ListViewColumnIncludeOption.OptionalAlwaysVisible) { GroupName = "BIM", IsIncluded = true });
            cd.Add(new GridListColumnDefinition("StatusMessage", Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_STATUS"), ListViewColumnDataFormat.String, 350, ListViewColumnIncludeOption.OptionalAlwaysVisible) { GroupName = "BIM", IsIncluded = true });


            this.ColumnDefinitions.AddRangeUnique(cd);

            // Runs after the columns are defined, so the first fill either shows rows for the
            // current linked-item selection or clears the list when disconnected.
            LoadData();
        }

        /// <summary>
        /// Sorting is done on the loaded rows using the comparer set supplied by sortingProvider,
        /// instead of being pushed into a query.
        /// </summary>
        public override bool ClientSideSorting
        {
            get { return true; }
        }


        public override ICustomSorterProvider SortingProvider
        {
            get { return sortingProvider; }
        }

        public override string PaneName
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE_COMPARISON_LIST"); }
        }

        public override void OnFocused()
        {
        }

        public bool IsConnected
        {
            get { return isConnected; }
            set
            {
                // Skips the change notification when the value is unchanged, so repeated
                // connection events with the same state do not refresh bindings.
                if (isConnected == value)
                {
                    return;
                }

                isConnected = value;
                Notify("IsConnected");
            }
        }

        protected override void OnDoubleClick()
        {
            // Nothing is highlighted before the first selection or after an empty one.
            if (selection == null || !selection.Any())
            {
                return;
            }

            // Highlights the match results behind the selected rows, without changing the scope's
            // selection.
            Scope.For<IOccurrenceMatchResult>().Selection.Highlight.Fire(selection.Select(vm => vm.MatchResult).ToList());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            // Removes the subscriptions made in the constructor.
            this.externalDataSourceRegistry.ConnectionChanged -= ConnectedChanged;
            this.Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Changed.After -= OnLinkedItemSelectionChanged;
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticle>();
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
        }

        /// <summary>
        /// The selection is copied so that later changes to the incoming list do not alter what
        /// OnDoubleClick sees.
        /// </summary>
        protected override void SelectionChanged(IList items)
        {
            var vms = items.Cast<BaseRowViewModel<Room>>().ToList();
            this.selection = vms.ToList();

            // If any selected row carries occurrences, the whole selection is treated as
            // occurrence rows. Otherwise the rows are treated as external instances.
            if (AtLeastOneGaltenixOccurrenceInSelection(vms))
            {
                SelectGaltenixOccurrences(vms.Cast<OccurrenceMatchResultRowViewModel>());
                return;
            }

            SelectExternalInstances(vms);
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Room> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.RoomFunctionNumber, 130);
            columnBuilder.SetDefaultColumn(x => x.Number, 130);
            columnBuilder.SetDefaultColumn(x => x.Name, 130);
        }

        private static bool AtLeastOneGaltenixOccurrenceInSelection(IEnumerable<BaseRowViewModel<Room>> vms)
        {
            // True when at least one row has a non-empty Occurrences collection. An empty
            // selection gives false.
            return vms.Any(vm => vm.Occurrences.Any());
        }

        private void ClearThisList()
        {
            Items.Clear();
        }

        private void ConnectedChanged()
        {
            IsConnected = externalDataSourceRegistry.IsConnected;
            // A reconnect rebuilds the rows from the current selection. A disconnect clears them
            // through LoadData's guard.
            LoadData();
        }

        private void LoadData()
        {
            if (!externalDataSourceRegistry.IsConnected)
            {
                ClearThisList();
                return;
            }

            // Reuses the linked-item handler with the scope's current selection, so the initial
            // load and a reload behave exactly like a fresh selection.
            OnLinkedItemSelectionChanged(Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Get());
        }

        private void OnExternalArticleSelectionChanged(IEnumerable<IExternalArticle> selectedExternalItems)
        {
            // While focus is set to this list, as both selection methods below do, external
            // article changes do not rebuild the rows.
            if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(OccurrenceComparisonListViewModel))
            {
                return;
            }

            if (selectedExternalItems.IsNullOrEmpty() || (!IsConnected))
            {
                ClearThisList();
                return;
            }

            // Assigned in the background callback and read only in the completion callback, which
            // runs after it.
            IEnumerable<BaseRowViewModel<Room>> viewModels = null;
            asyncHelper.Async
            (
                View,
                () => { viewModels = rowProvider.GetRowViewModelsForUnlinkedItems(selectedExternalItems); },
                () =>
                        {
                            Items.Clear();
                            Items.AddRangeUnique(viewModels);

                        }

            );
        }

        private void OnLinkedItemSelectionChanged(IEnumerable<ILinkedItem<IExternalArticle, Article>> selectedLinkedItems)
        {
            // The title is updated before the empty and connection checks, so it follows the
            // selection even when the list ends up cleared.
            TitleController.UpdateTitleBasedOn(selectedLinkedItems.Select(linkedItem => linkedItem.GaltenixItem));

            if (selectedLinkedItems.IsNullOrEmpty() || !IsConnected)
            {
                ClearThisList();
                return;
            }

            // Filled inside the background callback. Items itself is touched only in the
            // completion callback.
            var viewModels = new List<BaseRowViewModel<Room>>();
            asyncHelper.Async
           (
               View,
               () => 
                   {
                       // Splits the selection by ExternalElement. For example, three selected
                       // items with one null ExternalElement give one article-row request for one
                       // article and one linked-row request for two items. Rows for unlinked
                       // articles are added first, then rows for linked items.
                       var linkedItems = selectedLinkedItems.Where(l => l.ExternalElement != null);
                       var notLinkedItems = selectedLinkedItems.Where(l => l.ExternalElement == null).Select(l => l.GaltenixItem);

                       if (notLinkedItems.Any())
                        {
                            viewModels.AddRange(rowProvider.GetRowViewModelsForArticles(notLinkedItems));
                        }

                        if (linkedItems.Any())
                        {
                            viewModels.AddRange(rowProvider.GetRowViewModelsForLinkedItems(linkedItems));
                        }
                   },
               () =>
                   {
                       // Replaces rather than appends, so rows from a previous selection never mix
                       // with the new ones.
                       Items.Clear();
                       Items.AddRangeUnique(viewModels);
                   }
                  
           );
        }

        private void SelectGaltenixOccurrences(IEnumerable<OccurrenceMatchResultRowViewModel> vms)
        {
            vms.ThrowIfNull();

            // Flattens the occurrences of all selected rows. Two rows holding 2 and 3 occurrences
            // select 5 occurrences, alongside one match result per row.
            Scope.For<Occurrence>().Selection.Set(vms.SelectMany(vm => vm.Occurrences));
            Scope.For<IOccurrenceMatchResult>().Selection.Set(vms.Select(vm => vm.MatchResult));
            // Focus is set to this list with Occurrence, which makes
            // OnExternalArticleSelectionChanged ignore changes while it holds.
            Scope.Focus.Set<OccurrenceComparisonListViewModel, Occurrence>();
        }

        private void SelectExternalInstances(IEnumerable<BaseRowViewModel<Room>> vms)
        {
            vms.ThrowIfNull();

            // Only the first external instance of each row is selected, giving one external
            // occurrence per selected row.
            Scope.For<IExternalOccurrence>().Selection.Set(vms.Select(vm => vm.ExternalInstances.First()));
            Scope.Focus.Set<OccurrenceComparisonListViewModel, IExternalOccurrence>();
        }
    }
}
