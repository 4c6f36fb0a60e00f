/*
 * Shows a project's room levels as one sorted, hierarchical grid, with an extra project row and
 * optional BIM comparison columns. CreateViewModels turns the loaded levels into rows, appends a
 * project row built from the reloaded project entity, sorts the list, adds external data when
 * connected and keeps the whole list in allRoomLevelVms. A chosen room level or depth filter never
 * reloads data: RefreshRoomLevelVms filters that stored list again and refills Items. Selecting a
 * project replaces projectEntity and reloads everything. Connection changes swap the four BIM
 * columns in or out, and the saved column layout key differs while connected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.Ifc;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Area.RoomLevels
{
	public class RoomLevelAreaListViewModel : ListViewModel<RoomLevel, RoomLevelRowViewModelBase>
	{
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

		private readonly RoomLevelRowViewModelBaseFactory viewModelBaseFactory;

		private readonly DbItemBuilder<ProjectEntity> projectBuilder;

		private readonly DbItemBuilder<RoomLevel> roomLevelBuilder;

		private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

		private readonly IIfcNavigator ifcNavigator;

		private readonly ISelectedDepthFilterStatus selectedDepthFilterStatus;

		private readonly IMessenger messenger;

		/// <summary>
		/// The four BIM columns, built once in the constructor and then added to or removed from
		/// ColumnDefinitions as the connection changes.
		/// </summary>
		private readonly List<IGridListViewColumnDefinition> extraColumnDefinitions;

		private readonly RoomLevelExternalDataHandler externalDataHandler;

		/// <summary>
		/// Lowest Position among the project's room function structure names, or 0 when it has
		/// none; it is passed to each RoomLevelToProjectPropertyConverter.
		/// </summary>
		private readonly int mainRoomFunctionStructureNamePosition;

		/// <summary>
		/// Starts as a bare entity holding only the project's Id and Name; later replaced by the
		/// first selected project, and reloaded with the needed attributes on every
		/// CreateViewModels.
		/// </summary>
		private ProjectEntity projectEntity;

		/// <summary>
		/// Every row from the last load, sorted but not filtered, so selection and depth-filter
		/// changes can filter again without going back to the database.
		/// </summary>
		private List<RoomLevelRowViewModelBase> allRoomLevelVms;

		public AreaPaneViewModel AreaPane { get; set; }

		public override string PaneName
		{
			get
			{
				return Language.GetLang("LANG_AREA");
			}
		}

		public RoomLevelAreaListViewModel(Mediator scope, ParametricItemListConfiguration configuration, IProject project, IPerspectiveModule perspectiveModule, IItemPropertyMapperFactory itemPropertyMapperFactory, IColumnBuilder<RoomLevel> columnBuilder, DbItemBuilder<ProjectEntity> projectBuilder, DbItemBuilder<RoomLevel> roomLevelBuilder, IDbItemBuilderFactory itemMapperBuilderFactory, IExternalDataSourceRegistry externalDataSourceRegistry, IIfcNavigator ifcNavigator, ISelectedDepthFilterStatus selectedDepthFilterStatus, IMessenger messenger, Desktop.Common.PaneTitles.ITitleGenerationRules titleGenerationRules, IItemCache itemCache, IListExporter listExporter)
			: base(scope, configuration, project, perspectiveModule, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<RoomLevel, RoomLevelRowViewModelBase>(), listExporter)
		{
			// Only single selection is allowed, which matches SelectionChanged acting on one row
			// from each selection.
			SetPageSize(1000);
			MultiSelection = false;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			viewModelBaseFactory = new RoomLevelRowViewModelBaseFactory(itemPropertyMapperFactory.Get<RoomLevel>());
			this.projectBuilder = projectBuilder;
			this.roomLevelBuilder = roomLevelBuilder;
			this.externalDataSourceRegistry = externalDataSourceRegistry;
			this.ifcNavigator = ifcNavigator;
			this.selectedDepthFilterStatus = selectedDepthFilterStatus;
			this.messenger = messenger;
			extraColumnDefinitions = new List<IGridListViewColumnDefinition>();
			externalDataHandler = new RoomLevelExternalDataHandler(viewModelBaseFactory, this.externalDataSourceRegistry, this.itemPropertyMapperFactory);
			// projectEntity has to exist before the next lines, because its Id is used to find the
			// structure name position.
			projectEntity = new ProjectEntity
			{
				Id = Project.Id,
				Name = Project.Name
			};
			// Registers each select-type attribute from the factory's area definitions as a
			// runtime attribute, so loaded room levels carry those values.
			ConfigureBuilder(this.roomLevelBuilder);
			mainRoomFunctionStructureNamePosition = GetMainRoomFunctionStructureNamePosition(itemCache, projectEntity.Id);
			SortDescription = GetDefaultSortDescription();
			// Sorting is fixed to the hierarchical default set on the line above; SortRows applies
			// it to each loaded list.
			AllowColumnSorting = false;
			// The BIM column definitions always exist, but they are put in the grid only while an
			// external source is connected.
			CreateExternalDataColumns();
			if (this.externalDataSourceRegistry.IsConnected)
			{
				AddExternalDataColumns();
			}
		}

		public void OnProjectEntitySelected(IList<ProjectEntity> selection)
		{
			OnProjectSelectionChanged(selection);
		}

		public void OnRoomLevelSelected(IList<RoomLevel> selection)
		{
			OnRoomLevelSelectionChanged(selection);
		}

		internal void InternalUnsubscribeFromEvents()
		{
			OnUnsubscribeFromEvents();
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();
			externalDataSourceRegistry.ConnectionChanged += OnExternalConnectionChanged;
			selectedDepthFilterStatus.SelectedDepthFilterChanged += OnSelectedDepthFilterChanged;
			messenger.SubscribeTo<ReloadRoomLevelsEvent>(OnReloadAll);
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();
			externalDataSourceRegistry.ConnectionChanged -= OnExternalConnectionChanged;
			selectedDepthFilterStatus.SelectedDepthFilterChanged -= OnSelectedDepthFilterChanged;
			// Unsubscribes by this subscriber rather than by the handler that was passed to
			// SubscribeTo.
			messenger.UnsubscribeFrom<ReloadRoomLevelsEvent>(this);
		}

		protected override void OnInitialDataLoad()
		{
			base.OnInitialDataLoad();
			IsPaneVisible = true;
			// A non-null LastRefreshedBy means a project selection has already loaded this list,
			// so the current selection is read and loaded only the first time.
			if (!(LastRefreshedBy == null))
			{
				return;
			}
			IEnumerable<ProjectEntity> source = Scope.For<ProjectEntity>().Selection.Get();
			OnProjectSelectionChanged(source.AsList());
		}

		protected override IEnumerable<RoomLevelRowViewModelBase> CreateViewModels(IEnumerable<RoomLevel> items)
		{
			List<RoomLevelRowViewModelBase> list = new List<RoomLevelRowViewModelBase>();
			// Room level rows are created first; the project row is appended after them, and the
			// sort step then places it among them.
			viewModelBaseFactory.CreateFor((ICollection<RoomLevel>)items.ToList(), (IList<RoomLevelRowViewModelBase>)list);
			RoomLevelToProjectPropertyConverter propertyConverter = new RoomLevelToProjectPropertyConverter(mainRoomFunctionStructureNamePosition);
			// Asks only for the project attributes behind the visible columns, so the project row
			// is filled for what the grid shows.
			IList<AttributeDefinition> projectPropertiesToLoad = GetProjectPropertiesToLoad(propertyConverter);
			projectBuilder.WithAttributes(projectPropertiesToLoad).Reload(projectEntity);
			viewModelBaseFactory.CreateFor(projectEntity, itemPropertyMapperFactory.Get<ProjectEntity>(), propertyConverter, (IList<RoomLevelRowViewModelBase>)list);
			list = SortRows(list);
			if (externalDataSourceRegistry.IsConnected)
			{
				externalDataHandler.AddExternalData(list);
			}
			// A copy is kept, so changes to Items made by RefreshRoomLevelVms leave the full list
			// intact.
			allRoomLevelVms = list.ToList();
			return FilterRoomLevelVms(allRoomLevelVms);
		}

		protected override DbItemBuilder<RoomLevel> GetBuilder()
		{
			return roomLevelBuilder;
		}

		protected override void SelectionChanged(IList items)
		{
			IList<RoomLevelRowViewModelBase> source = items.Cast<RoomLevelRowViewModelBase>();
			// Three kinds of row are handled: the project row, a row of external rooms that match
			// no room level, and ordinary room level rows.
			if (source.Any((RoomLevelRowViewModelBase vm) => vm is ProjectRowViewModel))
			{
				ProjectEntity projectEntity = Scope.For<ProjectEntity>().Selection.Get().FirstOrDefault();
				// When the project is already selected and focused, only the property view gets
				// the new selection; otherwise the selection is set with AreaPane as its source
				// and the focus moves to ProjectEntity.
				if (projectEntity != null && Scope.Focus.GetFocusedEntityType() == typeof(ProjectEntity))
				{
					Scope.For<ProjectEntity>().Selection.SetFor(typeof(DbParametricItemTypePropertyViewModel<ProjectEntity>), projectEntity);
				}
				else
				{
					Scope.For<ProjectEntity>().Selection.Set(projectEntity, AreaPane);
					Scope.Focus.Set(GetType(), typeof(ProjectEntity), AreaPane);
				}
			}
			else if (source.Any((RoomLevelRowViewModelBase vm) => vm is NonMatchingExternalRoomsRowViewModel))
			{
				// Any() above already found one such row, so this holds only when exactly one row
				// is selected, and Single returns it.
				if (source.Count <= 1)
				{
					NonMatchingExternalRoomsRowViewModel vm = (NonMatchingExternalRoomsRowViewModel)source.Single();
					ExternalRoomCollection externalRoomCollection = new ExternalRoomCollection
					{
						ExternalRooms = vm.ExternalRooms
					};
					Scope.For<ExternalRoomCollection>().Selection.Set(externalRoomCollection);
					// The first external room of the row becomes the selected external item.
					Scope.For<IExternalItem>().Selection.Set(externalRoomCollection.ExternalRooms.First());
				}
			}
			else
			{
				// Rows with no Item, such as the project row, are skipped; the first row with a
				// room level decides the selection.
				RoomLevel roomLevel = (from vm in source.Where((RoomLevelRowViewModelBase vm) => vm.Item != null)
					select vm.Item).FirstOrDefault();
				if (roomLevel == null)
				{
					return;
				}
				// Same pattern as the project branch: with a room level already selected and in
				// focus, the property view and the IFC navigator are updated in place; otherwise
				// selection and focus are both set from AreaPane.
				if (Scope.For<RoomLevel>().Selection.Get().Any() && Scope.Focus.GetFocusedEntityType() == typeof(RoomLevel))
				{
					Scope.For<RoomLevel>().Selection.SetFor(typeof(DbParametricItemTypePropertyViewModel<RoomLevel>), roomLevel);
					ifcNavigator.SetSelection(roomLevel);
				}
				else
				{
					Scope.For<RoomLevel>().Selection.Set(roomLevel, AreaPane);
					Scope.Focus.Set(GetType(), typeof(RoomLevel), AreaPane);
				}
			}
		}

		protected override string GetColumnSaverKey()
		{
			string key = base.GetColumnSaverKey();
			if (externalDataSourceRegistry.IsConnected)
			{
				// Keeps a separate saved layout while connected, so the layout with BIM columns
				// and the one without them never overwrite each other.
				key += "[IFC]";
			}
			return key;
		}

		protected override void SetInitialDefaultColumns(IColumnBuilder<RoomLevel> columnBuilder)
		{
			// The number-and-name column uses this template to show the hierarchy; First throws if
			// any of the listed property ids is missing from the mapper.
			DataTemplate treeViewCellTemplate = (DataTemplate)GaltenixClient.Current.TryFindResource("RoomLevelHierarchicalNumberTemplate");
			IEnumerable<AttributeDefinition> allProperties = itemPropertyMapperFactory.Get<RoomLevel>().GetAllProperties();
			columnBuilder.SetDefaultColumn(allProperties.First((AttributeDefinition p) => p.StringId == RoomLevelMapper.NumberAndNamePropertyId), 200, treeViewCellTemplate);
			columnBuilder.SetDefaultColumn(allProperties.First((AttributeDefinition p) => p.StringId == RoomLevelPropertyMapper.NoRoomsPropertyId), 100);
			columnBuilder.SetDefaultColumn(allProperties.First((AttributeDefinition p) => p.StringId == RoomLevelPropertyMapper.SumRoomProgrammedNetAreaPropertyId), 150);
			columnBuilder.SetDefaultColumn(allProperties.First((AttributeDefinition p) => p.StringId == RoomLevelPropertyMapper.SumRoomDesignedNetAreaPropertyId), 120);
			columnBuilder.SetDefaultColumn(allProperties.First((AttributeDefinition p) => p.StringId == RoomLevelPropertyMapper.DiffDesignedNetProgrammedNetPropertyId), 170);
			columnBuilder.SetDefaultColumn((RoomLevel x) => x.Color, 100);
		}

		private void OnRoomEdited(IList<Room> rooms)
		{
			Load();
		}

		private void ConfigureBuilder(DbItemBuilder<RoomLevel> mapperBuilder)
		{
			viewModelBaseFactory.GetRoomLevelAreaDefinitions().Where((DbAttributeDefinition p) => p is DbSelectAttributeDefinition).ForEach(delegate (DbAttributeDefinition attribute)
			{
				mapperBuilder.WithRuntimeAttribute((DbSelectAttributeDefinition)attribute);
			});
		}

		/// <summary>
		/// An empty selection is ignored, so the list keeps the last project instead of clearing.
		/// </summary>
		private void OnProjectSelectionChanged(IList<ProjectEntity> projects)
		{
			if (projects.IsNullOrEmpty())
			{
				return;
			}
			// Only the first selected project is used; LastRefreshedBy records that a project
			// selection loaded the data, which OnInitialDataLoad checks.
			projectEntity = projects.FirstOrDefault();
			LastRefreshedBy = typeof(ProjectEntity);
			Load();
		}

		/// <summary>
		/// No reload happens here; the stored rows are filtered again around the new selection. An
		/// empty selection is ignored, so the earlier filtered view stays.
		/// </summary>
		private void OnRoomLevelSelectionChanged(IList<RoomLevel> roomLevels)
		{
			if (roomLevels.IsNullOrEmpty())
			{
				return;
			}
			RefreshRoomLevelVms();
		}

		private List<RoomLevelRowViewModelBase> SortRows(List<RoomLevelRowViewModelBase> roomLevelVMs)
		{
			// An empty collection gets the default number-and-name sort back; only the first sort
			// description is used.
			if (SortDescription.Empty())
			{
				SortDescription = GetDefaultSortDescription();
			}
			SortDescription currentSortDescription = SortDescription.First();
			// May be null when no column has the sort property's id; the result is handed to
			// SetupComparer as it is.
			IGridListViewColumnDefinition currentColumn = ColumnDefinitions.ColumnCollection.FirstOrDefault((IGridListViewColumnDefinition column) => column.StringId == currentSortDescription.PropertyName);
			IComparer customSort = new RoomLevelHierarchicalSorterProvider
			{
				Items = roomLevelVMs
			}.SetupComparer(currentColumn, currentSortDescription.Direction);
			ListCollectionView listCollectionView = new ListCollectionView(roomLevelVMs)
			{
				CustomSort = customSort
			};
			// Refresh applies CustomSort, and enumerating the view then yields the rows in sorted
			// order as a new list.
			listCollectionView.Refresh();
			return listCollectionView.Cast<RoomLevelRowViewModelBase>().ToList();
		}

		private void OnExternalConnectionChanged()
		{
			// The columns are always removed first, so a repeated connect event cannot add them
			// twice; on disconnect nothing is reloaded, and existing rows keep their external data
			// until the next load.
			RemoveExternalDataColumns();
			if (externalDataSourceRegistry.IsConnected)
			{
				AddExternalDataColumns();
				ReloadAll();
			}
		}

		private void CreateExternalDataColumns()
		{
			// All four columns are in the BIM group and included by default; only SpaceCount is
			// created with the InList include option.
			extraColumnDefinitions.Add(new GridListColumnDefinition("SpaceCount", Language.GetLang("LANG_NO_IFCSPACE"), ListViewColumnDataFormat.None, 100, ListViewColumnIncludeOption.InList)
			{
				IsIncluded = true,
				GroupName = "BIM"
			});
			extraColumnDefinitions.Add(new GridListColumnDefinition("DiffSpaceCountRoomCount", Language.GetLang("LANG_DIFF_SPACE_COUNT_ROOM_COUNT"), ListViewColumnDataFormat.None, 180)
			{
				IsIncluded = true,
				GroupName = "BIM"
			});
			extraColumnDefinitions.Add(new GridListColumnDefinition("SumSpaceArea", Language.GetLang("LANG_BIM_AREA"), ListViewColumnDataFormat.Area, 180)
			{
				IsIncluded = true,
				GroupName = "BIM"
			});
			extraColumnDefinitions.Add(new GridListColumnDefinition("DiffSpaceAreaProgrammedNetArea", Language.GetLang("LANG_DIFF_BIM_PROGRAMMED_NET"), ListViewColumnDataFormat.Area, 180)
			{
				IsIncluded = true,
				GroupName = "BIM"
			});
		}

		private void AddExternalDataColumns()
		{
			foreach (IGridListViewColumnDefinition extraColumnDefinition in extraColumnDefinitions)
			{
				// Occupied positions are read again on each pass, so each column inserted is
				// counted when the next one is placed.
				IEnumerable<int> occupiedPositions = from c in ColumnDefinitions.ColumnCollection
					select c.CurrentPosition;
				extraColumnDefinition.DefaultPosition = occupiedPositions.FindFirstUnusedValueHigherThan(1);
				ColumnDefinitions.InsertExtraColumnAtDefaultPosition(extraColumnDefinition);
			}
		}

		private void RemoveExternalDataColumns()
		{
			ColumnDefinitions.RemoveExtraColumns(extraColumnDefinitions);
		}

		private void OnSelectedDepthFilterChanged()
		{
			RefreshRoomLevelVms();
		}

		private void RefreshRoomLevelVms()
		{
			// Change notifications are held back while Items is cleared and filled, then turned
			// back on.
			ParametricItemListView obj = (ParametricItemListView)View;
			obj.AlwaysSuppressNotifyEvents = true;
			IEnumerable<RoomLevelRowViewModelBase> enumerable = FilterRoomLevelVms(allRoomLevelVms);
			base.Items.Clear();
			enumerable.ForEach(delegate (RoomLevelRowViewModelBase vm)
			{
				base.Items.Add(vm);
			});
			obj.AlwaysSuppressNotifyEvents = false;
		}

		private IEnumerable<RoomLevelRowViewModelBase> FilterRoomLevelVms(IList<RoomLevelRowViewModelBase> roomLevelVms)
		{
			if (roomLevelVms.IsNullOrEmpty())
			{
				return Enumerable.Empty<RoomLevelRowViewModelBase>();
			}
			// Rows are kept when they pass the depth filter. With a room level selected, rows are
			// skipped up to the one whose Item.Id matches it; that row and the rows after it that
			// are deeper than the selection are kept, until the first row that is not deeper ends
			// the subtree. This depends on the hierarchical order from SortRows. Example with
			// depth filter 2, selected A at depth 1, rows A(1), A.1(2), A.1.1(3), B(1): A is kept,
			// A.1 is kept, A.1.1 fails the depth filter, and B ends the subtree, so A and A.1
			// remain.
			int depthFilter = GetDepthFilter();
			RoomLevel selectedRoomLevel = Scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
			IList<RoomLevelRowViewModelBase> filteredRoomLevelVms = new List<RoomLevelRowViewModelBase>();
			bool searchingForMatchingLevel = true;
			bool savingLevelsBelowMatchingLevel = false;
			roomLevelVms.ForEach(delegate (RoomLevelRowViewModelBase vm)
			{
				// A depth filter of 0 or less means no depth limit. Rows removed here do not end
				// the selected subtree, because the later branches never see them.
				if (depthFilter <= 0 || vm.Depth <= depthFilter)
				{
					if (selectedRoomLevel == null)
					{
						filteredRoomLevelVms.Add(vm);
					}
					else if (searchingForMatchingLevel)
					{
						// Rows without an Item, like the project row, give null here and never
						// match.
						int? itemId = vm.Item?.Id;
						if (itemId == selectedRoomLevel.Id)
						{
							searchingForMatchingLevel = false;
							savingLevelsBelowMatchingLevel = true;
							filteredRoomLevelVms.Add(vm);
						}
					}
					else if (savingLevelsBelowMatchingLevel)
					{
						if (vm.Depth > selectedRoomLevel.Depth)
						{
							filteredRoomLevelVms.Add(vm);
						}
						else
						{
							savingLevelsBelowMatchingLevel = false;
						}
					}
				}
			});
			return filteredRoomLevelVms;
		}

		private int GetDepthFilter()
		{
			if (selectedDepthFilterStatus.SelectedDepthFilter == null)
			{
				// No chosen depth filter is returned as 0, which FilterRoomLevelVms reads as no
				// limit.
				return 0;
			}
			return selectedDepthFilterStatus.SelectedDepthFilter.Position;
		}

		private void OnReloadAll(ReloadRoomLevelsEvent ev)
		{
			ReloadAll();
		}

		private SortDescriptionCollection GetDefaultSortDescription()
		{
			return new SortDescriptionCollection
			{
				new SortDescription(RoomLevelMapper.NumberAndNamePropertyId, ListSortDirection.Ascending)
			};
		}

		private IList<AttributeDefinition> GetProjectPropertiesToLoad(RoomLevelToProjectPropertyConverter propertyConverter)
		{
			IList<AttributeDefinition> projectProperties = new List<AttributeDefinition>();
			List<string> roomLevelProperties = base.ColumnDefinitions.ColumnCollection.Select((IGridListViewColumnDefinition cd) => cd.StringId).ToList();
			IItemPropertyMapper<ProjectEntity> projectPropertyMapper = itemPropertyMapperFactory.Get<ProjectEntity>();
			roomLevelProperties.ForEach(delegate (string roomLevelPropertyId)
			{
				// A null id means the converter has no project property for that column, so
				// nothing is loaded for it.
				string projectPropertyId = propertyConverter.GetProjectPropertyId(roomLevelPropertyId);
				if (projectPropertyId != null)
				{
					AttributeDefinition propertyRecursiveById = projectPropertyMapper.GetPropertyRecursiveById(projectPropertyId);
					projectProperties.Add(propertyRecursiveById);
				}
			});
			return projectProperties;
		}

		private int GetMainRoomFunctionStructureNamePosition(IItemCache itemCache, string projectId)
		{
			IEnumerable<RoomFunctionStructureName> enumerable = from name in itemCache.Items<RoomFunctionStructureName>()
				where name.ProjectId == projectId
				select name;
			if (!enumerable.IsNullOrEmpty())
			{
				// The smallest Position among this project's names is used; for names at positions
				// 3, 1 and 5 the result is 1.
				return enumerable.Min((RoomFunctionStructureName name) => name.Position);
			}
			return 0;
		}
	}
}
