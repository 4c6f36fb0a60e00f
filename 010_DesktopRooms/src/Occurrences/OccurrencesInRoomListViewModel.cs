/*
 * Drives the list of occurrences shown for the currently selected rooms or room level. Selection
 * events, focus changes and a global refresh event all lead to a database filter for the selected
 * rooms or for the first selected level, and that filter is passed to Load. An empty selection
 * clears the context filter and the list instead. currentlyDisplayedType records which source was
 * last loaded, so focus changes and refreshes know what to repopulate. Occurrence edits refresh
 * matching rows in place, while room edits, filter condition changes and the sub-article toggle
 * reload data.
 */
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.Providers;
using Desktop.Common.PaneTitles;
using Languages;
using Desktop.Rooms.Commands;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using Domain;
using System.Linq.Expressions;
using Domain.Services.Rooms;

namespace Desktop.Rooms.Occurrences
{
    /// <summary>
    /// Most injected services go straight to the base list; the ones kept here serve column setup,
    /// filtering, the data builder and event wiring.
    /// </summary>
    public class OccurrencesInRoomListViewModel : ListViewModel<Occurrence, OccurrenceInRoomViewModel>
    {
        private readonly IProject project;
        private readonly ISqlExecuter sqlExecuter;
        private readonly ContextMenuItemsProvider contextMenuItems;

        private readonly IOccurrencesInRoomListFilterCondtionManager filterConditionManager;
        private readonly IProcurementIconProvider procurementIconProvider;
        private readonly IShowSubArticlesStatus showSubArticlesStatus;
        private readonly IUserPermission user;

        private readonly IMessenger messenger;

        private ICustomSorterProvider customSortProvider;
        /// <summary>
        /// Type of selection, Room or RoomLevel, whose occurrences were last loaded. It is null
        /// until a non-empty selection is loaded and is left unchanged when a selection is cleared.
        /// </summary>
        private Type currentlyDisplayedType;

        public override string PaneName { get; } = Language.GetLang("LANG_EQUIPMENT_IN_ROOM");

        public override bool ClientSideSorting { get; } = true;

        public OccurrencesInRoomListViewModel(Mediator scope,
                                              IProject project,
                                              ISqlExecuter sqlExecuter,
                                              ContextMenuItemsProvider contextMenuItems,
                                              OccurrenceInRoomViewModelFactory factory,
                                              ParametricItemListConfiguration config,
                                              IOccurrencesInRoomListFilterCondtionManager filterConditionManager,
                                              IProcurementIconProvider procurementIconProvider,
                                              IPerspectiveModule perspectiveModule,
                                              IShowSubArticlesStatus showSubArticlesStatus,
                                              IDbItemBuilderFactory itemMapperBuilderFactory,
                                              IUserPermission user,
                                              IColumnBuilder<Occurrence> attributeDataProvider,
                                              ITitleGenerationRules titleGenerationRules,
                                              IMessenger messenger,
                                              IListExporter listExporter)
            : base
            (scope, config, project, perspectiveModule, itemMapperBuilderFactory, attributeDataProvider,
                titleGenerationRules, factory, listExporter)
        {
            // The cast requires the perspective module to also implement IModule; otherwise an
            // InvalidCastException is thrown during construction.
            CurrentPerspective = ((IModule) perspectiveModule).ModuleType;

            this.project = project;
            this.sqlExecuter = sqlExecuter;
            this.contextMenuItems = contextMenuItems;

            this.filterConditionManager = filterConditionManager;
            this.procurementIconProvider = procurementIconProvider;
            this.showSubArticlesStatus = showSubArticlesStatus;
            this.user = user;

            this.messenger = messenger;
        }

        public override ICustomSorterProvider SortingProvider
        {
            // Created on first read and cached, so every later read returns the same provider
            // instance.
            get { return customSortProvider ?? (customSortProvider = new OccurrenceInRoomSorterProvider()); }
        }

        public override IGridListViewColumnDefinition CurrentSortColumn
        {
            get
            {
                // Looked up by string id on every read; null when the current column set lacks
                // that column.
                return
                    ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == "article_id_article_func_no");
            }
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            // Built anew from the current selection on each read, so the menu reflects what is
            // selected at that moment.
            get { return contextMenuItems.GetMenuItems(Selection.SelectedItems).ToList(); }
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            // TryFindResource returns null for a missing key, and the cast then yields a null
            // template for the article column instead of throwing.
            var articleDataTemplate = (DataTemplate)GaltenixClient.Current.TryFindResource("OccurrenceInRoomHierarchicalTemplate");

            // Only this icon column's last argument depends on the user, through the tender read
            // permission; the three flag columns below pass false.
            columnBuilder.AddIconFor("procurement_icon", Language.GetLang("LANG_PURCHASE"), o => o.ProcurementStage, s => procurementIconProvider.GetIcon(s),
                user.TenderRights.HasReadPermission());
            // Each flag column maps true to a named icon key and false to an empty string.
            columnBuilder.AddIconFor<bool>("has_docs", b => b ? "DocumentIcon" : string.Empty, false);
            columnBuilder.AddIconFor<bool>("has_images", b => b ? "ImageIcon" : string.Empty, false);
            columnBuilder.AddIconFor<bool>("has_comment", has_note => has_note ? "NoteIcon" : string.Empty, false);

            // The article column binds the Article and shows its Number through the hierarchical
            // template fetched above.
            columnBuilder.SetDefaultColumn<Article, string>(x => x.Article, x => x.Number, 150, articleDataTemplate);
            columnBuilder.SetDefaultColumn(x => x.Article.Name, 150);
            columnBuilder.SetDefaultColumn(x => x.EquipmentListType.Name, 120);
            columnBuilder.SetDefaultColumn(x => x.Quantity, 20);
            columnBuilder.SetDefaultColumn(x => x.Priority.Description, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.Responsibility.Code, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.BudgetGroup.Code, 50);
            columnBuilder.SetDefaultColumn(x => x.Article.Ase, 50);
            // The status column comes from the mapped attribute definitions rather than a property
            // expression.
            columnBuilder.SetDefaultColumn(GetOccurrenceStatusColumnDefinition(), 200);
            columnBuilder.SetDefaultColumn(x => x.Comment);
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // The list is filled for whatever entity type has focus after the base load. On first
            // load currentlyDisplayedType is still null, so a Room or RoomLevel focus proceeds
            // even though force is false.
            PopulateListByType(Scope.Focus.GetFocusedEntityType(), false);
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            // Room and room level selections each load their own filter. A focus change with no
            // selection change goes through PopulateListByType, which skips the load if that type
            // is already displayed.
            SelectionEventHandler.Add<Room>(OnRoomSelectionChanged);
            SelectionEventHandler.Add<RoomLevel>(OnRoomLevelSelectionChanged);
            SelectionEventHandler.FocusChangedWithNoSelectionChange += OnFocusChangedWithNoSelectionChange;

            // Occurrence edits only refresh rows already in the list; room edits reload only when
            // an edited room is among the selected ones.
            Scope.For<Occurrence>().Edit.After += AfterOccurrencesEdited;
            Scope.For<Room>().Edit.After += OnRoomsEdited;

            messenger.SubscribeTo<ShowSubArticlesChangedEvent>(OnShowSubArticlesChanged);
            filterConditionManager.RoomFilterChanged += OnOccurrenceFilterChanged;

            // The refresh event comes through the global messenger, unlike the sub-article event,
            // which uses the injected messenger; each is unsubscribed from its own messenger
            // below.
            Messenger.GlobalMessenger.SubscribeTo<RefreshOccurrencesEvent>(OnRefreshOccurrencesEvent);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            SelectionEventHandler.RemoveAllHandlersFor<Room>();
            SelectionEventHandler.RemoveAllHandlersFor<RoomLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            // This removes the same method that was added in OnSubscribeToEvents.
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnFocusChangedWithNoSelectionChange);

            Scope.For<Occurrence>().Edit.After -= AfterOccurrencesEdited;
            Scope.For<Room>().Edit.After -= OnRoomsEdited;

            messenger.UnsubscribeFrom<ShowSubArticlesChangedEvent>(this);
            filterConditionManager.RoomFilterChanged -= OnOccurrenceFilterChanged;
            Messenger.GlobalMessenger.UnsubscribeFrom<RefreshOccurrencesEvent>(this);
        }

        protected override DbFilter CreateListFilter()
        {
            var defaultFilter = base.CreateListFilter();

            // When sub-articles are shown, the base filter is used unchanged; otherwise it is
            // narrowed with an AND that excludes occurrences of sub-articles.
            if (showSubArticlesStatus.ShowSubArticles)
                return defaultFilter;

            return defaultFilter.And(OccurrenceFilters.GetNoSubArticlesFilter());
        }

        protected override DbItemBuilder<Occurrence> GetBuilder()
        {
            // Each call creates a new builder over the shared Occurrence mapper, using the SQL
            // executer and project injected here.
            return new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), sqlExecuter, project);
        }

        private static DbFilter GetOccurrencesInRoomsDbFilter(IEnumerable<Room> selectedRooms)
        {
            // Matches occurrences whose Room is one of the selected rooms.
            return DbFilter.For<Occurrence>(
                f => f.Where(o => o.Room).In(selectedRooms));
        }

        private static DbFilter GetOccurrencesInRoomLevelDbFilter(RoomLevel level)
        {
            // Matches occurrences whose Room belongs to the given level, found through the room
            // filter on the level's Id.
            return DbFilter.For<Occurrence>(
                f => f.Where(o => o.Room).In(RoomFilters.FilterByLevel(level.Id)));
        }

        private static AttributeDefinition GetOccurrenceStatusColumnDefinition()
        {
            var attributeCollection = ((IItemPropertyMapper)LegacyItemPropertyMapperFactory.Create<Occurrence>()).GetAllProperties();
            // Uses the first attribute whose id contains this key; First throws
            // InvalidOperationException if none matches, which fails column setup.
            var statusColumn = attributeCollection.First(x => x.StringId.Contains("status_text"));
            return statusColumn;
        }

        private void PopulateListByType(Type type, bool force)
        {
            // A type that is already displayed is skipped unless forced, so moving focus back to
            // the same type does not reload.
            if (currentlyDisplayedType == type && !force)
                return;

            // Re-reads the current selection of the matching type and sends it through the normal
            // selection handler; any other type leaves the list as it is.
            new SimpleTypeSwitch()
                .Case<Room>(() => OnRoomSelectionChanged(Scope.For<Room>().Selection.Get()))
                .Case<RoomLevel>(() => OnRoomLevelSelectionChanged(Scope.For<RoomLevel>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type, nameof(PopulateListByType));
        }

        private void OnOccurrenceFilterChanged(DbFilter filter)
        {
            // The condition filter is set before ReloadAll so the reload picks it up.
            ConditionFilter = filter;
            ReloadAll();
        }

        private void OnRoomLevelSelectionChanged(IList<RoomLevel> levels)
        {
            TitleController.UpdateSelectionTitleBasedOn(levels);

            // An empty or null selection clears both the context filter and the rows, then returns
            // before currentlyDisplayedType changes.
            if (levels.IsNullOrEmpty())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            currentlyDisplayedType = typeof(RoomLevel);
            // Only the first level is used: selecting levels A and B loads occurrences from A
            // alone.
            Load(GetOccurrencesInRoomLevelDbFilter(levels.First()));
        }

        private void OnRoomsEdited(IList<Room> roomsEdited)
        {
            var selectedRooms = Scope.For<Room>().Selection.Get().AsList();

            // Reloads only when the edit touched a selected room: with rooms 1 and 2 selected,
            // editing room 2 reloads both, while editing only room 3 does nothing.
            if (selectedRooms.Any(room => roomsEdited.Contains(room)))
                ShowOccurrencesForRooms(selectedRooms);
        }

        private void OnRoomSelectionChanged(IList<Room> selection)
        {
            ShowOccurrencesForRooms(selection);
        }

        private void AfterOccurrencesEdited(IList<Occurrence> occurrences)
        {
            foreach (var occurrence in occurrences)
            {
                // Rows are matched by Id, not by reference; edited occurrences that are not in the
                // list are ignored.
                var itemInList = Items.FirstOrDefault(x => x.Item.Id == occurrence.Id);

                // The row is refreshed with its own existing item rather than with the edited
                // instance from the event.
                itemInList?.Refresh(itemInList.Item);
            }
        }

        private void ShowOccurrencesForRooms(IList<Room> selectedRooms)
        {
            // The title is updated first, even when the selection is empty.
            TitleController.UpdateSelectionTitleBasedOn(selectedRooms);

            if (selectedRooms.IsNullOrEmpty())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            currentlyDisplayedType = typeof(Room);
            Load(GetOccurrencesInRoomsDbFilter(selectedRooms));
        }

        private void OnShowSubArticlesChanged(ShowSubArticlesChangedEvent changedEvent)
        {
            // No filter is changed here; the sub-article setting is read by CreateListFilter.
            ReloadAll();
        }

        private void OnRefreshOccurrencesEvent(RefreshOccurrencesEvent e)
        {
            // Forces a reload of whichever type was last displayed, bypassing the same-type check.
            PopulateListByType(currentlyDisplayedType, true);
        }

        private void OnFocusChangedWithNoSelectionChange(Type type)
        {
            // Not forced, so the list reloads only when focus moves to a type other than the one
            // displayed.
            PopulateListByType(type, false);
        }
    }

    /// <summary>
    /// Adds no behaviour of its own; it passes the column and direction to the hierarchical sorter
    /// for OccurrenceInRoomViewModel rows.
    /// </summary>
    internal class OccurrenceInRoomSorter : HierarchicalViewModelSorter<OccurrenceInRoomViewModel>
    {
        internal OccurrenceInRoomSorter(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction) : base(columnDefinition, direction)
        {
        }
    }
}
