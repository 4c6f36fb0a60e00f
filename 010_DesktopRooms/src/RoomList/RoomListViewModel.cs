/*
 * Fills the room list pane from whatever navigation item is selected: the project, a room level, a
 * room group, a room group type, classification entries or an external spatial structure. Each
 * selection handler updates the pane title, builds a RoomFilters filter, records the triggering
 * type in LastRefreshedBy and calls Load. External spatial structures differ: their rooms are
 * turned into rows in the background and sorted in memory. Room and template edits refresh or drop
 * existing rows in place. The show-deleted toggle, filter condition changes, level deletions and
 * RefreshRoomsEvent reload everything.
 */
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Rooms.Commands;
using Languages;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.Footer;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.RoomList
{
    public sealed class RoomListViewModel :
        ExternalListViewModel<Room, RoomListItemViewModel, IExternalRoom>
        , IDraggableCollection
        , IParametricItemListFooterProvider
    {
        private readonly RoomContextMenu contextMenu;
        private readonly IUserPermission userPermission;
        private readonly IItemCache cache;
        private readonly IShowDeletedRoomsStatus showDeletedRoomsStatus;
        private readonly IProject project;
        private readonly ICommandFactory cmdFactory;
        private readonly IRoomListFilterConditionManager roomListFilterConditionManager;
        private readonly IRoomLevelService roomLevelService;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IAsyncHelper asyncHelper;
        /// <summary>
        /// Starts false and is switched on by SetClientSideSortingTo when rows come from an
        /// external spatial structure, because those rows are built and ordered in memory.
        /// ClientSideSorting ORs it with the base value, so it can only turn in-memory sorting on,
        /// never off.
        /// </summary>
        private bool shouldUseClientSideSorting;

        #region Constructor

        public RoomListViewModel(
            Mediator scope,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration,
            IProject project,
            IDialogService dialogService,
            RoomContextMenu contextMenu,
            IUserPermission userPermission,
            IItemCache cache,
            IPerspectiveModule perspectiveModule,
            IShowDeletedRoomsStatus showDeletedRoomsStatus,
            ICommandFactory cmdFactory,
            IRoomListFilterConditionManager roomListFilterConditionManager,
            IRoomLevelService roomLevelService,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<Room> columnBuilder,
            Desktop.Common.PaneTitles.ITitleGenerationRules titleGenerationRules,
            IAsyncHelper asyncHelper,
            Frontend.Controls.WPF.Lists.IListExporter listExporter)
            : base(scope,
                externalDataSourceRegistry,
                configuration,
                project,
                dialogService,
                itemMapperBuilderFactory,
                columnBuilder,
                titleGenerationRules,
                perspectiveModule,
                listExporter)
        {
            this.contextMenu = contextMenu;
            this.userPermission = userPermission;
            this.cache = cache;
            this.project = project;
            this.showDeletedRoomsStatus = showDeletedRoomsStatus;
            this.cmdFactory = cmdFactory;
            this.roomListFilterConditionManager = roomListFilterConditionManager;
            this.roomLevelService = roomLevelService;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.asyncHelper = asyncHelper;

            Footer = new ParametricItemListFooterViewModel(this, new ParametricItemListFooterView());

            // GetBuilder reads the toggle on every call, so a full reload is enough to apply the
            // new show-deleted state.
            showDeletedRoomsStatus.ShowDeletedRoomsChanged += OnShowDeletedRoomsChanged;
            shouldUseClientSideSorting = false;
            var sortDescription = new SortDescriptionCollection();
            // Default order is ascending on the mapped string id of RoomFunctionNumber, so the
            // list opens sorted by room function number.
            sortDescription.Add(new SortDescription(itemPropertyMapperFactory.Get<Room>().GetProperty(x => x.RoomFunctionNumber).StringId, ListSortDirection.Ascending));
            SortDescription = sortDescription;
            CanClosePane = false;
        }

        #endregion Constructor

        #region Properties

        public override System.Collections.Generic.IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // Rebuilt from the current room selection on every read. Handlers that change the
                // selection context call Notify on this property so the view reads it again.
                return this.contextMenu
                    .GetMenuItems(this.Scope.For<Room>().Selection.Get())
                    .ToList();
            }
        }

        public override string PaneName { get { return Language.GetLang("LANG_ROOMS"); } }

        ///<see cref="IDraggableCollection.HasSelection"/>
        public bool HasSelection
        {
            get
            {
                return Selection.SelectedItems.Any();
            }
        }

        ///<see cref="IDraggableCollection.DragSource"/>
        public object DragSource
        {
            // ToList takes a snapshot, so the dragged payload stays fixed even if the selection
            // changes while the drag is in progress.
            get { return Selection.SelectedItems.ToList(); }
        }

        ///<see cref="IDraggableCollection.CanDrag"/>
        public bool CanDrag
        {
            get { return this.HasSelection; }
        }

        public override bool ClientSideSorting
        {
            get
            {
                return this.shouldUseClientSideSorting || base.ClientSideSorting;
            }
        }



        #endregion Properties

        #region Methods

        /// <summary>
        /// Sums programmed, designed and gross area for the footer. With more than one room
        /// selected, only those rooms are reloaded and summed. With zero or one room selected,
        /// every room matching the list filter is summed. For example, three selected rooms with
        /// programmed areas 10, 20 and 30 give 60, formatted with "N" in the current culture (e.g.
        /// "60.00").
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> GetFooterInfo()
        {
            var grossAreaDefinition = itemPropertyMapperFactory.Get<Room>().GetPropertyRecursiveById(RoomPropertyMapperIds.ProgrammedGrossArea);
            DbFilter filter = this.CreateListFilter();
            var rooms = this.Scope.For<Room>().Selection.Get();
            // Both paths request only the gross area attribute, so GetValue(grossAreaDefinition)
            // below has a loaded value to read.
            var roomList = rooms.Count > 1 ?
                this.GetBuilder().Reload(rooms, new[] { grossAreaDefinition }) :
                this.GetBuilder().GetItems(new[] { grossAreaDefinition }, filter);

            var programmedArea = roomList.Sum(r => r.ProgramArea);
            var designedArea = roomList.Sum(r => r.DesignedArea);
            // The gross area value is converted to decimal from any numeric type; a null value
            // counts as zero.
            var grossArea = roomList.Sum(r => Convert.ToDecimal(r.GetValue(grossAreaDefinition)));

            var returnDictionary = new System.Collections.Generic.Dictionary<string, string>();

            // Keys are localized labels. Dictionary.Add throws if two labels translate to the same
            // text.
            returnDictionary.Add(Language.GetLang("LANG_SUM_PROG_SQM"), programmedArea.ToString("N"));
            returnDictionary.Add(Language.GetLang("LANG_SUM_ACTUAL_SQM"), designedArea.ToString("N"));
            returnDictionary.Add(Language.GetLang("LANG_SUM_PROG_GROSS_AREA"), grossArea.ToString("N"));

            return returnDictionary;
        }

        /// <summary>
        /// The base may return null, which is passed on unchanged. Otherwise the mapper's default
        /// filter is applied only while deleted rooms are hidden. Setting it on each call keeps
        /// every load and reload in step with the current toggle.
        /// </summary>
        protected override DbItemBuilder<Room> GetBuilder()
        {
            var builder = base.GetBuilder();
            if (builder != null)
            {
                builder.UseMapperDefaultFilter = !showDeletedRoomsStatus.ShowDeletedRooms;
            }
            return builder;
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            // Shows the project's rooms once the base load has run, unless the list was already
            // last loaded for the project.
            this.OnProjectSelected();
        }

        protected override void HandleKeyCommand(KeyCommand command)
        {
            base.HandleKeyCommand(command);
            // Only the Delete key maps to a command, and only after the base handler has run. With
            // either Shift key held the room is deleted; without Shift it is only marked as
            // deleted. Any other key yields null and nothing runs.
            IDesktopCommand desktopCommand = command == Frontend.Controls.WPF.Lists.KeyCommand.DELETE ?
                (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift) ?
                    this.cmdFactory.Create<DeleteRoomCommand>()
                    : this.cmdFactory.Create<MarkRoomAsDeletedCommand>())
                : null;

            // The command runs only if CanExecute allows it for a null parameter.
            if (desktopCommand != null && desktopCommand.CanExecute(null))
            {
                desktopCommand.Execute(null);
            }
        }

        protected override System.Collections.Generic.List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var mapper = itemPropertyMapperFactory.Get<Room>();
            var attributeDefinitions = base.GetAttributeDefinitions();

            // One equipment status attribute is added per cached equipment list type, and only for
            // users with equipment read permission. Its id is built as "equipment_status_{id}", so
            // type 7 gives "equipment_status_7". First throws if the mapper has no property with
            // that id.
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                foreach (var equipmentListType in cache.Items<EquipmentListType>())
                {
                    attributeDefinitions.Add(mapper.GetAllDbProperties().First(p => p.StringId == "equipment_status_{0}".FormatWith(equipmentListType.Id)));
                }
            }

            return attributeDefinitions;
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            // The selected project entity is ignored; the list always loads the injected project.
            this.SelectionEventHandler.Add<ProjectEntity>(o =>
            {
                this.OnProjectSelected();
            });
            this.SelectionEventHandler.Add<RoomLevel>(OnRoomLevelSelected);
            this.SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntrySelected);
            this.SelectionEventHandler.Add<RoomGroup>(this.OnRoomGroupSelected);
            this.SelectionEventHandler.Add<RoomGroupType>(OnRoomGroupTypeSelected);
            this.SelectionEventHandler.Add<IExternalSpatialStructure>(OnExternalSpatialStructureSelected);
            // When focus moves to a pane without changing its selection, PopulateListByType
            // reloads the list from the item already selected for that type.
            this.SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
            roomListFilterConditionManager.RoomFilterChanged += OnRoomFilterChanged;
            // Highlighting rooms opens the room dialog through OpenRoom.
            this.Scope.For<Room>().Selection.Highlight.After += OpenRoom;
            this.Scope.For<Room>().Edit.After += AfterRoomsEdited;
            this.Scope.For<RoomTemplate>().Edit.After += AfterRoomTemplatesEdited;
            this.Scope.For<RoomLevel>().Delete.After += OnRoomLevelDeleted;
            GlobalMessenger.SubscribeTo<RefreshRoomsEvent>(_ => this.ReloadAll());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            GlobalMessenger.UnsubscribeFrom<RefreshRoomsEvent>(this);
            this.SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
            this.SelectionEventHandler.RemoveAllHandlersFor<RoomLevel>();
            this.SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            this.SelectionEventHandler.RemoveAllHandlersFor<RoomGroup>();
            this.SelectionEventHandler.RemoveAllHandlersFor<RoomGroupType>();
            this.SelectionEventHandler.RemoveAllHandlersFor<IExternalSpatialStructure>();
            this.SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
            roomListFilterConditionManager.RoomFilterChanged -= OnRoomFilterChanged;
            this.Scope.For<RoomTemplate>().Edit.After -= AfterRoomTemplatesEdited;
            this.Scope.For<RoomLevel>().Delete.After -= OnRoomLevelDeleted;
            this.Scope.For<Room>().Selection.Highlight.After -= OpenRoom;
            this.Scope.For<Room>().Edit.After -= AfterRoomsEdited;
        }

        /// <summary>
        /// Sets the default columns: function number, number and full name; programmed and designed
        /// area; RDS status; and, with equipment read permission, one status column per equipment
        /// list type. It also adds three icon columns for documents, images and notes.
        /// </summary>
        protected override void SetInitialDefaultColumns(IColumnBuilder<Room> columnBuilder)
        {
            var mapper = itemPropertyMapperFactory.Get<Room>();
            const int ShortColumnWidth = 60;
            const int NormalColumnWidth = 100;
            const int LargeColumnWidth = 225;

            var allProperties = mapper.GetAllProperties();

            columnBuilder.SetDefaultColumn(x => x.RoomFunctionNumber, NormalColumnWidth);
            columnBuilder.SetDefaultColumn(x => x.Number, NormalColumnWidth);
            columnBuilder.SetDefaultColumn(x => x.FullName, LargeColumnWidth);

            columnBuilder.SetDefaultColumn(x => x.ProgramArea, ShortColumnWidth);
            columnBuilder.SetDefaultColumn(x => x.DesignedArea, ShortColumnWidth);

            // The RDS status column is found by string id among all mapped properties. First
            // throws if no property has that id.
            columnBuilder.SetDefaultColumn(allProperties.First(p => p.StringId == RoomPropertyMapperIds.RdsStatus), NormalColumnWidth);
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                foreach (var equipmentList in cache.Items<EquipmentListType>())
                {
                    var property = allProperties.First(p => p.StringId == "equipment_status_{0}".FormatWith(equipmentList.Id));

                    columnBuilder.SetDefaultColumn(property, NormalColumnWidth);
                }
            }

            // A true value shows the named icon and false maps to an empty string, i.e. no icon.
            columnBuilder.AddIconFor<bool>("has_docs", b => b ? "DocumentIcon" : string.Empty, false);
            columnBuilder.AddIconFor<bool>("has_images", b => b ? "ImageIcon" : string.Empty, false);
            columnBuilder.AddIconFor<bool>("has_note", hasNote => hasNote ? "NoteIcon" : string.Empty, false);
        }

        private void OnShowDeletedRoomsChanged()
        {
            this.ReloadAll();
        }

        private void OnRoomFilterChanged(DbFilter filter)
        {
            // The new condition is stored before ReloadAll so the reload uses it.
            this.ConditionFilter = filter;
            this.ReloadAll();
        }

        private void PopulateListByType(Type type)
        {
            // Skips the reload when the list was last loaded for this same type. For example,
            // focus returning to the level tree after a level load does nothing.
            if (this.LastRefreshedBy == type)
            {
                return;
            }

            // Re-runs the matching selection handler with the current selection of that type. Room
            // group types are the exception: the list is cleared instead of reloaded. Unknown
            // types do nothing.
            new SimpleTypeSwitch()
                .Case<ProjectEntity>(() => this.OnProjectSelected())
                .Case<RoomLevel>(() => this.OnRoomLevelSelected(this.Scope.For<RoomLevel>().Selection.Get()))
                .Case<RoomGroupType>(() => this.OnClearNavigation(Enumerable.Empty<object>()))
                .Case<RoomGroup>(() => this.OnRoomGroupSelected(this.Scope.For<RoomGroup>().Selection.Get()))
                .Case<ClassificationEntry>(() => this.OnClassificationEntrySelected(this.Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<IExternalSpatialStructure>(() => this.OnExternalSpatialStructureSelected(this.Scope.For<IExternalSpatialStructure>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type);
        }

        /// <summary>
        /// The parameter only feeds the title update before the rows are cleared.
        /// </summary>
        private void OnClearNavigation(IEnumerable<object> dummy)
        {
            this.TitleController.UpdateSelectionTitleBasedOn(dummy);
            this.ClearList();
        }

        private void OnProjectSelected()
        {
            // Guards against reloading the same project list again. OnInitialDataLoad, project
            // selection and focus changes all arrive here.
            if (this.LastRefreshedBy == typeof(ProjectEntity))
            {
                return;
            }

            this.TitleController.UpdateSelectionTitleBasedOn(new IProject[] { this.project });
            this.LastRefreshedBy = typeof(ProjectEntity);
            this.Load(RoomFilters.FilterByProject(project.Id));
        }

        private void OnRoomLevelSelected(IList<RoomLevel> selectedLevels)
        {
            this.TitleController.UpdateSelectionTitleBasedOn(selectedLevels);
            // Only the first selected level filters the list. An empty selection clears the
            // context filter and leaves LastRefreshedBy unchanged.
            var room = selectedLevels.FirstOrDefault();
            if (room == null)
            {
                this.ClearContextFilter();
                return;
            }

            this.LastRefreshedBy = typeof(RoomLevel);
            this.Load(RoomFilters.FilterByLevel(room.Id));
        }

        private void OnRoomGroupSelected(IList<RoomGroup> selectedGroups)
        {
            this.TitleController.UpdateSelectionTitleBasedOn(selectedGroups);
            var group = selectedGroups.FirstOrDefault();
            if (group == null)
            {
                this.ClearContextFilter();
                return;
            }

            this.LastRefreshedBy = typeof(RoomGroup);
            // Groups are matched by project id plus the group type name and group name, not by
            // group id.
            this.Load(RoomFilters.FilterByGroup(project.Id, group.GroupType.Name, group.Name));
        }

        private void OnRoomGroupTypeSelected(IList<RoomGroupType> selectedGroupTypes)
        {
            this.TitleController.UpdateSelectionTitleBasedOn(selectedGroupTypes);
            var selectedGroupType = selectedGroupTypes.FirstOrDefault();
            if (selectedGroupType == null)
            {
                this.ClearContextFilter();
                return;
            }

            this.LastRefreshedBy = typeof(RoomGroupType);
            this.Load(RoomFilters.FilterByRoomGroupType(project.Id, selectedGroupType.Id));
        }

        private void OpenRoom(IReadOnlyCollection<Room> rooms)
        {
            // Publishes only when this list is the single subscriber to the highlight event. With
            // two or more subscribers it returns without opening anything.
            if (this.Scope.For<Room>().Selection.Highlight.After.NumberOfSubscribers != 1)
            {
                return;
            }

            if (rooms.Empty())
            {
                return;
            }

            // The dialog receives the first highlighted room, every non-null room currently in the
            // list, and the core tab.
            GlobalMessenger.Publish(new RequestRoomDialog<Room>(rooms.First(), this.Items.Select(i => i.Item).IgnoreNulls(), RoomDialogTabType.Core));
        }

        /// <summary>
        /// Edits never add rows; rooms not already in the list are ignored. A row is removed when a
        /// level is selected and the room's level is neither that level nor one the service reports
        /// as its child. For example, with level A selected and child B, a room moved to B stays,
        /// while a room moved to an unrelated level C is removed. Otherwise the row is refreshed,
        /// unless the room is deleted and deleted rooms are hidden, in which case it is removed.
        /// </summary>
        private void AfterRoomsEdited(IEnumerable<Room> rooms)
        {
            var selectedRoomLevel = this.Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            foreach (var room in rooms)
            {
                var item = this.Items.FirstOrDefault(x => x.Item != null && x.Item.Id == room.Id);
                if (item != null)
                {
                    if (selectedRoomLevel != null && room.RoomLevelId != selectedRoomLevel.Id && !this.roomLevelService.IsRoomLevelParentOfOtherRoomLevel(selectedRoomLevel.Id, room.RoomLevelId))
                    {
                        this.Items.Remove(item);
                    }
                    else if (!room.Deleted)
                    {
                        // Refresh is given the row's own Room object, not the edited instance from
                        // the event.
                        item.Refresh(item.Item);
                    }
                    else if (this.showDeletedRoomsStatus.ShowDeletedRooms)
                    {
                        item.Refresh(item.Item);
                    }
                    else
                    {
                        this.Items.Remove(item);
                    }
                }
            }
        }

        private void AfterRoomTemplatesEdited(IEnumerable<RoomTemplate> roomTemplates)
        {
            foreach (var template in roomTemplates)
            {
                // Only rooms whose sheet or one of whose equipment lists comes from the template or
                // is derived from it are affected. Rooms with their own (unique) values are not
                // reloaded.
                var rooms = this.Items.Where(r => r.Item != null && ((r.Item.RdsTemplateId == template.Id && (r.Item.RdsType == RDSStatus.Derived || r.Item.RdsType == RDSStatus.Template)) || r.Item.RoomEquipmentTypes.Any(ret => ret.RoomTemplateId == template.Id && (ret.EquipmentStatus == EquipmentStatus.FromTemplate || ret.EquipmentStatus == EquipmentStatus.Derived)))).Select(r => r.Item).ToList();

                // The affected rooms are reloaded, then Room Edit.After is fired for them, so
                // AfterRoomsEdited and any other subscriber refresh or drop those rows. This runs
                // once per template, even when no row matched.
                this.GetBuilder().Reload(rooms);
                this.Scope.For<Room>().Edit.After.Fire(rooms);
            }
        }

        private void OnRoomLevelDeleted(IList<RoomLevel> deletedRoomLevels)
        {
            this.ReloadAll();
        }

        private void OnClassificationEntrySelected(IList<ClassificationEntry> selectedClassificationEntries)
        {
            this.TitleController.UpdateSelectionTitleBasedOn(selectedClassificationEntries);
            // A null or empty selection clears the context filter. The menu is notified in both
            // branches, since its items depend on the current selection.
            if (selectedClassificationEntries == null || !selectedClassificationEntries.Any())
            {
                this.ClearContextFilter();
                this.Notify(() => this.ContextMenuItems);
                return;
            }

            this.LastRefreshedBy = typeof(ClassificationEntry);
            // Every selected entry goes into the filter, unlike levels and groups, where only the
            // first item counts.
            this.Load(RoomFilters.FilterByClassificationEntries(selectedClassificationEntries));
            this.Notify(() => this.ContextMenuItems);
        }

        private void OnExternalSpatialStructureSelected(IEnumerable<IExternalSpatialStructure> spatialStructures)
        {
            var spatialStructureList = spatialStructures.ToList();
            this.TitleController.UpdateSelectionTitleBasedOn(spatialStructureList);
            // With nothing selected or no handler, the method returns after the title update and
            // leaves the existing rows in place. Otherwise only the first structure's rooms are
            // shown.
            if (spatialStructureList.Empty() || !this.Handler.HasValue)
            {
                return;
            }

            var externalRooms = spatialStructureList.First().Rooms.ToList();
            // The handler's key attribute supplies the value used to order the external rooms in
            // the background step.
            var key = this.Handler.Value.AttributeConfiguration.KeyAttributeDefinition;

            // Rows are cleared and in-memory sorting is switched on before the background work
            // starts. The list built by the second delegate reaches the third through the captured
            // local variable, so the third relies on running after the second.
            this.Items.Clear();
            this.SetClientSideSortingTo(true);

            var viewModels = new List<RoomListItemViewModel>();

            this.asyncHelper.Async(
                this.View,
                () => viewModels = externalRooms.AsParallel().OrderBy(a => a.GetElementValue(key.ExternalAttributeDefinition).Value).Select(t => new RoomListItemViewModel(t)).ToList(),
                () =>
                {
                    var roomFunctionNumberDefinition = this.itemPropertyMapperFactory.Get<Room>().GetProperty(x => x.RoomFunctionNumber);

                    //We sort twice so that a column sorting reverts back to showing
                    //elements originally sorted by room function number
                    viewModels.Sort((r1, r2) =>
                    {
                        var r1Value = r1.GetValue(roomFunctionNumberDefinition)?.ToString();
                        var r2Value = r2.GetValue(roomFunctionNumberDefinition)?.ToString();

                        return string.Compare(r1Value, r2Value, StringComparison.Ordinal);
                    });

                    this.Items.AddRangeUnique(viewModels);

                    // The list controller is told the new row count after the rows are added.
                    this.ListController.ClearAndSpecifyListCount(viewModels.Count);
                });
        }

        private void SetClientSideSortingTo(bool value)
        {
            shouldUseClientSideSorting = value;
            // Notify makes the view read ClientSideSorting again, which now returns true.
            this.Notify(() => this.ClientSideSorting);
        }

        #endregion Methods
    }
}
