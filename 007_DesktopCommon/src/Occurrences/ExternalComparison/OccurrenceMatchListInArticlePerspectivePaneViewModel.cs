/*
 * Fills the article perspective's comparison pane from three selection sources and keeps one rule
 * for all of them: when the selection is empty or the source is disconnected, the list is cleared.
 * Otherwise the rows are built off the UI thread through AsyncHelper, and Items is replaced only
 * in the completion callback. Linked items are heard directly on the Scope, while external
 * articles and article levels go through a SelectionEventHandler. OnUnsubscribeFromEvents removes
 * exactly what OnSubscribeToEvents added. SetupColumns must run before a linked selection is
 * handled, because that handler reads ColumnDefinitions to choose which attributes the row
 * provider loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Languages;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.ExternalComparison.Rows;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Desktop.Common.PaneTitles;

namespace Desktop.Common.Occurrences.ExternalComparison
{
    /// <summary>
    /// The article perspective's comparison pane: for the selected items, one row per room with the
    /// number of occurrences in the project database and of instances in the linked model. Items
    /// linked to a model object and items without one are read through their own row provider
    /// call; model objects selected without an item give their unmatched rows; selecting an item
    /// level empties the list.
    /// </summary>
    public class OccurrenceMatchListInArticlePerspectivePaneViewModel : OccurrenceMatchListPaneViewModelBase
    {
        /// <summary>
        /// Receives the default columns in SetupColumns and then yields the column manager stored
        /// in ColumnDefinitions.
        /// </summary>
        private readonly IColumnBuilder<Room> roomColumnBuilder;

        public OccurrenceMatchListInArticlePerspectivePaneViewModel(Mediator scope, IOccurrenceMatchResultRowViewModelProvider rowProvider, IExternalDataSourceRegistry externalDataSourceRegistry, IAsyncHelper asyncHelper, IPerspectiveModule module, IColumnBuilder<Room> roomColumnBuilder, ITitleGenerationRules titleGenerationRules, IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(scope, rowProvider, externalDataSourceRegistry, asyncHelper, module, titleGenerationRules, itemPropertyMapperFactory)
        {
            this.roomColumnBuilder = roomColumnBuilder;
        }

        /// <summary>
        /// Passed to CreateColumnManager as the name of this pane's column setup.
        /// </summary>
        private static string SaveKey => "OccurrenceMatchListInArticlePerspectivePane";

        protected sealed override void OnSubscribeToEvents()
        {
            // The base subscriptions come first; this override only adds the pane-specific
            // handlers.
            base.OnSubscribeToEvents();

            // Linked items are heard on the Scope itself rather than through
            // SelectionEventHandler, so OnUnsubscribeFromEvents must detach this same method.
            Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Changed.After += OnLinkedItemSelectionChanged;

            // A new handler object is created on every subscribe, replacing any earlier one held
            // in the property.
            SelectionEventHandler = new SelectionEventHandler(Scope, GetType(), new List<Type> { typeof(BaseRowViewModel) });
            SelectionEventHandler.Add<IExternalArticle>(OnExternalArticleSelectionChanged);
            // Any article-level selection empties the list, whatever was selected.
            SelectionEventHandler.Add<ArticleLevel>(selection => ClearItems());
        }

        protected sealed override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            // Must mirror the subscription above; otherwise a hidden pane would keep reloading
            // rows.
            Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Changed.After -= OnLinkedItemSelectionChanged;
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticle>();
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
        }

        protected override void SetupColumns()
        {
            // The icon column has an empty header and a fixed width of 35, and asks for position
            // 1.
            roomColumnBuilder.SetDefaultColumn(new GridListColumnDefinition("Icon", string.Empty, ListViewColumnDataFormat.ImageSource, 35, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) { GroupName = "BIM", IsIncluded = true, DefaultPosition = 1 });

            var mapper = ItemPropertyMapperFactory.Get<Room>();

            // Kept in a variable because its StringId later picks the default sort column.
            AttributeDefinition roomFunctionNumberDefinition = mapper.GetProperty(room => room.RoomFunctionNumber);
            roomColumnBuilder.SetDefaultColumn(roomFunctionNumberDefinition, 130);
            roomColumnBuilder.SetDefaultColumn(mapper.GetProperty(room => room.Number), 130);
            roomColumnBuilder.SetDefaultColumn(mapper.GetProperty(room => room.Name), 130);

            // The two count columns, the status code and the status message are added after the
            // room identity columns.
            roomColumnBuilder.SetDefaultColumns(new List<GridListColumnDefinition>
            {
                new GridListColumnDefinition("CountInDb", Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_DATABASE"), ListViewColumnDataFormat.AbsoluteNumber, 100, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) { GroupName = "BIM", IsIncluded = true },
                new GridListColumnDefinition("CountInModel", Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_IN_MODEL"), ListViewColumnDataFormat.AbsoluteNumber, 100, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) { GroupName = "BIM", IsIncluded = true },
                new GridListColumnDefinition("StatusCode", Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_CODE"), ListViewColumnDataFormat.AbsoluteNumber, 40, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) { GroupName = "BIM", IsIncluded = true },
                new GridListColumnDefinition("StatusMessage", Language.GetLang("LANG_OCCURRENCE_COMPARISON_COLUMN_HEADERS_STATUS"), ListViewColumnDataFormat.String, 350, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON) { GroupName = "BIM", IsIncluded = true }
            });

            ColumnDefinitions = roomColumnBuilder.CreateColumnManager(SaveKey);
            // TechnicalEquals matches the column to the room function number attribute;
            // FirstOrDefault leaves no sort column when that column is absent.
            CurrentSortColumn = ColumnDefinitions.ColumnCollection.FirstOrDefault(col => col.StringId.TechnicalEquals(roomFunctionNumberDefinition.StringId));
        }

        protected override void FireLinkedItemSelectionChanged()
        {
            // Reads the current linked selection and runs the ordinary handler, so a forced
            // refresh goes down the same path as a real selection change.
            OnLinkedItemSelectionChanged(Scope.For<ILinkedItem<IExternalArticle, Article>>().Selection.Get());
        }

        private void OnExternalArticleSelectionChanged(IEnumerable<IExternalArticle> selectedExternalItems)
        {
            // The pane's own row selection selects model instances; it must not reload the rows.
            if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(OccurrenceMatchListInArticlePerspectivePaneViewModel))
                return;

            // Copies the input only when it is not already a list, so it is enumerated once and
            // reused in the background call.
            IList<IExternalArticle> externalArticles = selectedExternalItems as IList<IExternalArticle> ?? selectedExternalItems.AsList();
            // An empty selection or a lost connection clears the rows without calling the row
            // provider.
            if (externalArticles.IsNullOrEmpty() || !IsConnected)
            {
                ClearItems();
                return;
            }

            // Assigned in the background action and read in the completion, which runs after it.
            IEnumerable<BaseRowViewModel> viewModels = null;
            AsyncHelper.Async(View, () => { viewModels = RowProvider.GetRowViewModelsForUnlinkedItems(externalArticles); }, () =>
            {
                // Clear and then AddRangeUnique replace the list rather than appending to it, and
                // duplicate rows are not added.
                Items.Clear();
                Items.AddRangeUnique(viewModels);
            });
        }

        private void OnLinkedItemSelectionChanged(IEnumerable<ILinkedItem<IExternalArticle, Article>> selectedLinkedItems)
        {
            var linkedSelection = selectedLinkedItems as ILinkedItem<IExternalArticle, Article>[] ?? selectedLinkedItems.ToArray();
            // The title follows the selection before the empty check, so even a selection that
            // clears the list updates the title.
            TitleController.UpdateSelectionTitleBasedOn(linkedSelection.Select(linkedItem => linkedItem.GaltenixItem));

            if (linkedSelection.IsNullOrEmpty() || !IsConnected)
            {
                ClearItems();
                return;
            }

            // Each selected item falls into exactly one set: those with a model object go to the
            // linked call, and those without one go to the article call as their GaltenixItem.
            var linkedItems = linkedSelection.Where(l => l.ExternalElement != null).ToList();
            var articles = linkedSelection.Where(l => l.ExternalElement == null).Select(l => l.GaltenixItem).ToList();
            // Read on the calling thread before the background work, so the rows load the
            // attributes of the columns shown at selection time.
            var selectedColumnAttributes = ColumnDefinitions.ColumnCollection.GetAttributeDefinitionsFrom().AsList();

            // Filled only inside the background action; article rows come before linked rows.
            var rows = new List<BaseRowViewModel>();
            AsyncHelper.Async(View, () =>
            {
                if (articles.Any())
                {
                    rows.AddRange(RowProvider.GetRowViewModelsForArticles(articles, selectedColumnAttributes));
                }
                if (linkedItems.Any())
                {
                    rows.AddRange(RowProvider.GetRowViewModelsForLinkedItems(linkedItems, selectedColumnAttributes));
                }
            }, () =>
            {
                Items.Clear();
                Items.AddRangeUnique(rows);
                // Raised after the list is replaced, so bindings re-read the loading state.
                Notify(() => IsNotCompleted);
                Notify(() => LoadingStatus);
            });
        }
    }
}
