/*
 * Lists the room groups of one room group type as rows, headed by a row for the type itself whose
 * area figures are the sums of its groups' figures. Selecting a type loads the groups matching a
 * type filter. CreateViewModels then builds the type row plus one row per group, fills each
 * group's areas from the room group service and adds external data when the external data source
 * registry reports a connection. Four external columns are created once and are added to or
 * removed from the column set as the connection changes. Any room edit reloads the whole list, and
 * a selected row is published to the shared scope as either the type or a room group.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Domain.Services.Rooms;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Languages;

#endregion

namespace Desktop.Rooms.Area.RoomGroups
{
    public class RoomGroupAreaListViewModel : ListViewModel<RoomGroup, RoomGroupRowViewModelBase>
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IRoomGroupService roomGroupService;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        /// <summary>
        /// Built once in the constructor and reused, so RemoveExternalDataColumns hands back the
        /// same definition instances that AddExternalDataColumns inserted.
        /// </summary>
        private readonly List<IGridListViewColumnDefinition> externalDataColumnDefinitions;
        private readonly RoomGroupExternalDataHandler externalDataHandler;

        /// <summary>
        /// Shared by the type row and GetRoomGroupTypeProperties, so both translate room group
        /// column ids to room group type property ids the same way.
        /// </summary>
        private readonly RoomGroupToRoomGroupTypePropertyConverter propertyConverter;
        private readonly DbItemBuilder<RoomGroupType> roomGroupTypeBuilder;
        

        public RoomGroupAreaListViewModel(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            IProject project,
            IPerspectiveModule perspectiveModule,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IRoomGroupService roomGroupService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<RoomGroup> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            DbItemBuilder<RoomGroupType> roomGroupTypeBuilder,
            IListExporter listExporter)
            : base(scope, configuration, project, perspectiveModule, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<RoomGroup, RoomGroupRowViewModelBase>(), listExporter)
        {
            // Single selection, yet SelectionChanged still guards against receiving several rows.
            MultiSelection = false;

            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.roomGroupService = roomGroupService;
            this.externalDataSourceRegistry = externalDataSourceRegistry;

            externalDataColumnDefinitions = new List<IGridListViewColumnDefinition>();
            externalDataHandler = new RoomGroupExternalDataHandler(this.externalDataSourceRegistry, roomGroupService);

            propertyConverter = new RoomGroupToRoomGroupTypePropertyConverter();
            this.roomGroupTypeBuilder = roomGroupTypeBuilder;
            // User sorting is off; the fixed ascending name sort set in OnInitialize applies
            // instead.
            AllowColumnSorting = false;

            // The external columns exist from the start but only join the grid if the registry is
            // already connected; later connection changes go through OnExternalConnectionChanged.
            CreateExternalDataColumns();
            if (this.externalDataSourceRegistry.IsConnected)
            {
                AddExternalDataColumns();
            }
        }

        public override string PaneName
        {
            get
            {
                return Language.GetLang("LANG_AREA");
            }
        }

        public void OnRoomGroupTypeSelected(RoomGroupType roomGroupType)
        {
            // The type row is always the first row once groups are loaded, so an unchanged type id
            // means the list already shows this type and the reload is skipped; an empty list
            // yields null and always loads.
            var roomGroupWithType = Items.FirstOrDefault() as RoomGroupTypeRowViewModel;
            if (roomGroupWithType != null && roomGroupWithType.RoomGroupType.Id == roomGroupType.Id)
            {
                return;
            }

            var filter = RoomGroupFilters.GetRoomGroupsInRoomGroupTypeFilter(roomGroupType);

            Load(filter);
        }

        internal void InternalUnsubscribeFromEvents()
        {
            OnUnsubscribeFromEvents();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The sort is keyed on the room group name property id.
            var sortDescriptionCollection = new SortDescriptionCollection();
            sortDescriptionCollection.Add(new SortDescription(RoomGroupMapper.NamePropertyId, ListSortDirection.Ascending)); 
            SortDescription = sortDescriptionCollection;
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();

            IsPaneVisible = true;
        }

        protected override void OnSubscribeToGenericItemEvents()
        {
            base.OnSubscribeToGenericItemEvents();
            // Room edits can change room counts and areas, which the area columns are built from,
            // so they trigger a full reload.
            Scope.For<Room>().Edit.After += OnRoomEdited;
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            // Paired with the removal in OnUnsubscribeFromEvents so the registry no longer calls
            // into a discarded list.
            externalDataSourceRegistry.ConnectionChanged += OnExternalConnectionChanged;
        }

        protected override void OnUnsubscribeFromGenericItemEvents() 
        {
            base.OnUnsubscribeFromGenericItemEvents();
            Scope.For<Room>().Edit.After -= OnRoomEdited;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            externalDataSourceRegistry.ConnectionChanged -= OnExternalConnectionChanged;
        }

        protected override IEnumerable<RoomGroupRowViewModelBase> CreateViewModels(IEnumerable<RoomGroup> items)
        {
            var roomGroupVms = new List<RoomGroupRowViewModelBase>();
            // Materialised once because the groups are enumerated several times below; an empty
            // input returns an empty row list before the type builder is touched.
            var roomGroups = items.ToList();
            if (!roomGroups.Any())
            {
                return roomGroupVms;
            }

            // Only the first group's type is reloaded and the type row is built from that same
            // type, so one batch is expected to hold groups of a single type, as the type filter
            // in OnRoomGroupTypeSelected produces. The builder loads just the type properties that
            // correspond to the current columns.
            var properties = GetRoomGroupTypeProperties();
            roomGroupTypeBuilder
                .WithAttributes(properties)
                .Reload(roomGroups.First().GroupType);

            CreateViewModelsFor(roomGroups, roomGroupVms);

            // When no rows were built there is nothing to attach areas or external data to.
            if (roomGroupVms.IsNullOrEmpty())
            {
                return roomGroupVms;
            }

            AddRoomGroupAreas(roomGroupVms);

            // External figures are only requested while connected; otherwise the BIM columns are
            // not in the grid.
            if (externalDataSourceRegistry.IsConnected)
            {
                externalDataHandler.AddExternalData(roomGroupVms);
            }

            return roomGroupVms;
        }

        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var attributeDefinitions = base.GetAttributeDefinitions();
            var mapper = itemPropertyMapperFactory.Get<RoomGroup>();
            // Adds the group's type name path to the attributes the base loads for each room
            // group.
            attributeDefinitions.Add(mapper.GetDbProperty(g => g.GroupType.Name));
            return attributeDefinitions;

        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<RoomGroup> columnBuilder)
        {
            // The name column uses the hierarchical number template from the application
            // resources, at width 200; Color follows at width 100.
            var dt = (DataTemplate)GaltenixClient.Current.TryFindResource("RoomGroupHierarchicalNumberTemplate");
            var attributeDefinitions = itemPropertyMapperFactory.Get<RoomGroup>().GetAllProperties();
            
            columnBuilder.SetDefaultColumn(attributeDefinitions.First(p => p.StringId == RoomGroupMapper.NamePropertyId), 200, dt);
            columnBuilder.SetDefaultColumn(x => x.Color, 100);

            // The ids of the first five columns match the RoomGroupAreas fields that
            // AddRoomGroupAreas fills and sums. All six columns are included by default at
            // positions 3 to 8 under the areas group.
            var gridListColumnDefinitions = new List<IGridListViewColumnDefinition>
            {
                new GridListColumnDefinition("RoomCount", Language.GetLang("LANG_NO_ROOMS"), ListViewColumnDataFormat.Int, 100, ListViewColumnIncludeOption.Optional) 
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 3 },
                new GridListColumnDefinition("RoomTemplateCount", Language.GetLang("LANG_NO_STD_ROOMS"), ListViewColumnDataFormat.Int, 100, ListViewColumnIncludeOption.Optional) 
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 4 },
                new GridListColumnDefinition("SumProgrammedNetArea", Language.GetLang("LANG_SUM_PROGRAMMED"), ListViewColumnDataFormat.Area, 100, ListViewColumnIncludeOption.Optional)
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 5 },
                new GridListColumnDefinition("SumProgrammedGrossArea", Language.GetLang("LANG_PROGRAMMED_GROSS"), ListViewColumnDataFormat.Area, 100, ListViewColumnIncludeOption.Optional)
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 6 },
                new GridListColumnDefinition("SumDesignedNetArea", Language.GetLang("LANG_SUM_AREA"), ListViewColumnDataFormat.Area, 100, ListViewColumnIncludeOption.Optional)
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 7 },
                new GridListColumnDefinition("DiffSumDesignedNetSumProgrammedNet", Language.GetLang("LANG_DIFF_DESIGNED_PROGRAMMED"), ListViewColumnDataFormat.Area, 100, ListViewColumnIncludeOption.Optional)
                    { IsIncluded = true, GroupName = Language.GetLang("LANG_AREAS"), DefaultPosition = 8 }
            };
            
            columnBuilder.SetDefaultColumns(gridListColumnDefinitions);
        }

        protected override void SelectionChanged(IList items)
        {
            var roomGroupVms = items.Cast<RoomGroupRowViewModelBase>();
            // A type row can only be selected alone; a mix such as the type row together with a
            // group row leaves the selection unchanged.
            if (roomGroupVms.Any(vm => vm is RoomGroupTypeRowViewModel))
            {
                if (roomGroupVms.Count() > 1)
                {
                    return;
                }

                var roomGroupTypeVm = (RoomGroupTypeRowViewModel)roomGroupVms.Single();
                Scope.For<RoomGroupType>().Selection.Set(roomGroupTypeVm.RoomGroupType);
                Scope.Focus.Set(GetType(), typeof(RoomGroupType));
                return;
            }

            // For group rows the first one with an item is published; rows without an item are
            // passed over, and with none at all nothing is set.
            var roomGroup = roomGroupVms
                .Where(vm => vm.Item != null)
                .Select(vm => vm.Item)
                .FirstOrDefault();

            if (roomGroup == null)
            {
                return;
            }

            Scope.For<RoomGroup>().Selection.Set(roomGroup);
            Scope.Focus.Set(GetType(), typeof(RoomGroup));


        }

        private void AddRoomGroupAreas(IList<RoomGroupRowViewModelBase> roomGroupVms)
        {
            // The type row is the first row by construction in CreateViewModelsFor; without it
            // there is no type to query areas for.
            var roomGroupTypeVm = roomGroupVms.FirstOrDefault() as RoomGroupTypeRowViewModel;
            if (roomGroupTypeVm == null)
            {
                return;
            }

            var roomGroupType = roomGroupTypeVm.RoomGroupType;
            // One service call fetches the areas of every group of the type, and each row picks
            // its entry by room group id.
            var areasList = roomGroupService.GetRoomGroupAreas(roomGroupType.Id);

            var roomGroupTypeAreas = new RoomGroupAreas();

            roomGroupVms.Where(vm => vm is RoomGroupRowViewModel).Cast<RoomGroupRowViewModel>()
                .ForEach(vm =>
                {
                    // A group with no matching entry keeps no loaded areas and adds nothing to the
                    // type totals.
                    var areas = areasList.FirstOrDefault(a => a.RoomGroupId == vm.Item.Id);
                    if (areas == null)
                    {
                        return;
                    }

                    vm.LoadAreas(areas); 

                    // Totals are summed across groups; for example, groups with 3 and 5 rooms give
                    // the type row a room count of 8, and the same applies to the template count
                    // and the three area sums.
                    roomGroupTypeAreas.RoomCount += areas.RoomCount;
                    roomGroupTypeAreas.RoomTemplateCount += areas.RoomTemplateCount;
                    roomGroupTypeAreas.SumProgrammedNetArea += areas.SumProgrammedNetArea;
                    roomGroupTypeAreas.SumProgrammedGrossArea += areas.SumProgrammedGrossArea;
                    roomGroupTypeAreas.SumDesignedNetArea += areas.SumDesignedNetArea;
                });

            roomGroupTypeVm.LoadAreas(roomGroupTypeAreas);
        }
        
        private void OnRoomEdited(IList<Room> rooms)
        {
            // The edited rooms are not inspected; every edit reloads all rows.
            ReloadAll();
        }

        private void CreateViewModelsFor(ICollection<RoomGroup> roomGroups, ICollection<RoomGroupRowViewModelBase> roomGroupVms)
        {
            if (!roomGroups.Any())
            {
                return;
            }

            var roomGroupType = roomGroups.First().GroupType;

            // The type row is added first, ahead of the group rows, which OnRoomGroupTypeSelected,
            // SelectionChanged and AddRoomGroupAreas all rely on.
            roomGroupVms.Add(new RoomGroupTypeRowViewModel(roomGroupType, itemPropertyMapperFactory.Get<RoomGroupType>(), propertyConverter));
            
            roomGroups.ForEach(roomGroup => roomGroupVms.Add(new RoomGroupRowViewModel(roomGroup)));
        }

        private void OnExternalConnectionChanged()
        {
            // Columns are removed before being re-added, so a change between two connected states
            // does not insert them twice. On disconnect the columns are dropped without a reload.
            RemoveExternalDataColumns();
            if (!externalDataSourceRegistry.IsConnected)
            {
                return;
            }
            AddExternalDataColumns();
            ReloadAll();
        }

        private void CreateExternalDataColumns()
        {
            // Unlike the other three BIM columns, the space count uses the None include option;
            // all four are included by default.
            externalDataColumnDefinitions.Add(new GridListColumnDefinition("SpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.Int, 100,
                ListViewColumnIncludeOption.None) { IsIncluded = true, GroupName = "BIM" });
            externalDataColumnDefinitions.Add(new GridListColumnDefinition("DiffSpaceCountRoomCount", Language.GetLang("LANG_DIFF_SPACE_COUNT_ROOM_COUNT"), ListViewColumnDataFormat.Int, 180, ListViewColumnIncludeOption.Optional)
                { IsIncluded = true, GroupName = "BIM" });
            externalDataColumnDefinitions.Add(new GridListColumnDefinition("SumSpaceArea", Language.GetLang("LANG_BIM_AREA"), ListViewColumnDataFormat.Area, 180, ListViewColumnIncludeOption.Optional)
                { IsIncluded = true, GroupName = "BIM" });
            externalDataColumnDefinitions.Add(new GridListColumnDefinition("DiffSpaceAreaProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED_NET"), ListViewColumnDataFormat.Area, 180, ListViewColumnIncludeOption.Optional)
                { IsIncluded = true, GroupName = "BIM" });
        }

        private void AddExternalDataColumns()
        {

            foreach (var columnDefinition in externalDataColumnDefinitions)
            {
                // Used positions are read again on every pass, so each column is placed with the
                // columns inserted before it already counted as used.
                var usedPositions = ColumnDefinitions.ColumnCollection.Select(c => c.CurrentPosition);
                columnDefinition.DefaultPosition = usedPositions.FindFirstUnusedValueHigherThan(1);
                ColumnDefinitions.InsertExtraColumnAtDefaultPosition(columnDefinition);
            }
        }

        private void RemoveExternalDataColumns()
        {
            // Removal matches against the definition list built in CreateExternalDataColumns.
            ColumnDefinitions.RemoveExtraColumns(externalDataColumnDefinitions);
        }

        private IList<AttributeDefinition> GetRoomGroupTypeProperties()
        {
            IList<AttributeDefinition> properties = new List<AttributeDefinition>();

            var roomGroupPropertyIds = ColumnDefinitions.ColumnCollection.Select(cd => cd.StringId).ToList();
            var mapper = itemPropertyMapperFactory.Get<RoomGroupType>();

            roomGroupPropertyIds.ForEach(
                roomGroupPropertyId =>
                {
                    // Columns with no type counterpart come back as null and are skipped, so the
                    // type builder only loads properties the type row can show.
                    var roomGroupTypePropertyId = propertyConverter.GetRoomGroupTypePropertyId(roomGroupPropertyId);
                    if (roomGroupTypePropertyId == null) return;

                    var roomGroupTypeProperty = mapper.GetPropertyRecursiveById(roomGroupTypePropertyId);
                    properties.Add(roomGroupTypeProperty);
                });

            return properties;
        }
    }
}
