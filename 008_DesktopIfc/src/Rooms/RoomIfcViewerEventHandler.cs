/*
 * Turns selection and highlight events from the application scope into IFC viewer actions:
 * switching the view type, marking objects, and coloring objects by their IFC global id. Event
 * subscriptions exist only while the external data source registry is connected; ConnectionChanged
 * toggles them and the subscribing flag guards against adding them twice. Room-based selections go
 * through HighlightByDbRooms, which loads rooms from the database with a color attribute and
 * matches them to external rooms. It then groups the matches by a color string and colors each
 * group's GlobalIds. FocusType replays the current selection for the focused type, so the viewer
 * catches up when it becomes ready.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Integration.Ifc;
using Integration.Ifc.Configuration;
using Integration.Ifc.Model;
using Integration.Ifc.Room;

namespace Desktop.Ifc.Rooms
{
	[CLSCompliant(false)]
	public class RoomIfcViewerEventHandler : BaseIfcViewerEventHandler
	{
		#region Fields

		/// <summary>
		/// Read only in GetRoomsWithColorProperty, to get the key attribute definition that is
		/// loaded with each room.
		/// </summary>
		private readonly Lazy<IRoomIfcConfigurationManager> configProvider;
		/// <summary>
		/// One converter, reused for every color key string in HighlightByDbRooms.
		/// </summary>
		private readonly ColorConverter colorConverter;
		/// <summary>
		/// Its Id scopes the room group and group type filters.
		/// </summary>
		private readonly IProject project;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		/// <summary>
		/// True from SetupEventSubscription until TearDownEventSubscription. Without it, a connect
		/// event after the constructor already subscribed would register every handler a second
		/// time.
		/// </summary>
		private bool subscribing;
		#endregion

		#region Constructors
		public RoomIfcViewerEventHandler(Frontend.Infrastructure.Notification.Mediator scope,
			Func<IIfcObjectStore> getObjectStore,
			Lazy<IRoomIfcConfigurationManager> configProvider,
			DbItemBuilder<Room> roomBuilder,
			ISqlExecuter executer,
			Frontend.WPF.Multithreading.IAsyncHelper asyncHelper,
			IExternalDataSourceRegistry externalDataSourceRegistry,
			IProject project, IItemPropertyMapperFactory itemPropertyMapperFactory)
			: base(scope, getObjectStore, roomBuilder, executer, asyncHelper, externalDataSourceRegistry)
		{
			this.configProvider = configProvider;
			this.project = project;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			colorConverter = new ColorConverter();
			// The listener is attached before checking IsConnected. If the registry is already
			// connected, no ConnectionChanged will come for that connection, so setup is done here
			// directly.
			ExternalDataSourceRegistry.ConnectionChanged += ExternalDataSourceRegistryConnectionChanged;
			if (ExternalDataSourceRegistry.IsConnected)
			{
				SetupEventSubscription();
			}
		}

		#endregion

		protected override void OnUnsubscribeFromEvents()
		{
			// The connection listener is removed first so that a later ConnectionChanged cannot
			// resubscribe after teardown.
			ExternalDataSourceRegistry.ConnectionChanged -= ExternalDataSourceRegistryConnectionChanged;
			TearDownEventSubscription();
		}

		/// <summary>
		/// Reads the current selection for the given type from Scope and calls the same handler a
		/// live selection change would. Types not listed fall into the empty default case and leave
		/// the viewer as it is.
		/// </summary>
		protected override void FocusType(Type obj)
		{
			if (!ExternalDataSourceRegistry.IsConnected)
			{
				return;
			}

			// The RootModel case ignores the selection, mirroring the handler registered in
			// SetupEventSubscription.
			new SimpleTypeSwitch()
				.Case<ProjectEntity>(() => OnProjectEntitySelectionChanged(Scope.For<ProjectEntity>().Selection.Get()))
				.Case<RoomLevel>(() => OnRoomLevelSelectionChanged(Scope.For<RoomLevel>().Selection.Get()))
				.Case<IExternalRoom>(() => OnRoomSelectionChanged(Scope.For<IExternalRoom>().Selection.Get()))
				.Case<RoomGroup>(() => OnRoomGroupSelectionChanged(Scope.For<RoomGroup>().Selection.Get()))
				.Case<RoomGroupType>(() => OnRoomGroupTypeSelectionChanged(Scope.For<RoomGroupType>().Selection.Get()))
				.Case<ClassificationEntry>(() => OnClassificationEntrySelectionChanged(Scope.For<ClassificationEntry>().Selection.Get()))
				.Case<ClassificationType>(() => OnClassicationTypeSelectionChanged(Scope.For<ClassificationType>().Selection.Get()))
				.Case<Occurrence>(() => OnOccurrenceSelectionChanged(Scope.For<Occurrence>().Selection.Get()))
				.Case<Frontend.Controls.WPF.TreeView.RootModel>(() => OnRootModelSelectionChanged())
				.Case<IExternalSpatialStructure>(() => OnSpatialStructureSelectionChanged(Scope.For<IExternalSpatialStructure>().Selection.Get()))
				.Case<IOccurrenceMatchResult>(() => OnOccurrenceMatchResultSelectionChanged(Scope.For<IOccurrenceMatchResult>().Selection.Get()))
				.Case<Desktop.Rooms.Area.RoomLevels.ExternalRoomCollection>(() => OnExternalRoomCollectionSelected(Scope.For<Desktop.Rooms.Area.RoomLevels.ExternalRoomCollection>().Selection.Get()))
				.CaseDefault(() => { })
				.Switch(obj);
		}

		protected override void ViewerOnViewerReady()
		{
			var type = Scope.Focus.GetFocusedEntityType();
			FocusType(type);
			// A spatial structure keeps whatever view its own handler picked. Any other type that
			// leaves the viewer in All view is moved to Spaces.
			if (type != typeof(IExternalSpatialStructure) && NavigationHandler.CurrentViewType == IfcViewerNavigationHandler.ViewType.All)
			{
				NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);
			}
		}

		private void ExternalDataSourceRegistryConnectionChanged()
		{
			if (ExternalDataSourceRegistry.IsConnected)
			{
				SetupEventSubscription();
				return;
			}

			TearDownEventSubscription();
		}

		/// <summary>
		/// Registers the same handlers that FocusType dispatches to, plus three highlight handlers.
		/// </summary>
		private void SetupEventSubscription()
		{
			if (subscribing)
			{
				return;
			}

			SelectionEventHandler.Add<ProjectEntity>(OnProjectEntitySelectionChanged);
			SelectionEventHandler.Add<RoomLevel>(OnRoomLevelSelectionChanged);
			SelectionEventHandler.Add<RoomGroup>(OnRoomGroupSelectionChanged);
			SelectionEventHandler.Add<RoomGroupType>(OnRoomGroupTypeSelectionChanged);
			SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntrySelectionChanged);
			SelectionEventHandler.Add<ClassificationType>(OnClassicationTypeSelectionChanged);
			SelectionEventHandler.Add<Occurrence>(OnOccurrenceSelectionChanged);
			SelectionEventHandler.Add<Frontend.Controls.WPF.TreeView.RootModel>(o => OnRootModelSelectionChanged());
			SelectionEventHandler.Add<IExternalSpatialStructure>(OnSpatialStructureSelectionChanged);
			SelectionEventHandler.Add<IOccurrenceMatchResult>(OnOccurrenceMatchResultSelectionChanged);
			// These are hooked on Scope directly rather than through SelectionEventHandler.
			// TearDownEventSubscription must unhook them with -= using the same method groups.
			Scope.For<IExternalRoom>().Selection.Changed.After += OnRoomSelectionChanged;
			Scope.For<Desktop.Rooms.Area.RoomLevels.ExternalRoomCollection>().Selection.Changed.After += OnExternalRoomCollectionSelected;
			Scope.For<Room>().Selection.Highlight.After += OnRoomHighlighted;
			Scope.For<Occurrence>().Selection.Highlight.After += OnOccurrenceHighlighted;
			Scope.For<IOccurrenceMatchResult>().Selection.Highlight.After += OnOccurrenceMatchResultHighlighted;

			subscribing = true;
		}

		private void TearDownEventSubscription()
		{
			// Covers each type that SetupEventSubscription added through SelectionEventHandler;
			// the Scope hooks are removed separately below.
			SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
			SelectionEventHandler.RemoveAllHandlersFor<RoomLevel>();
			SelectionEventHandler.RemoveAllHandlersFor<RoomGroup>();
			SelectionEventHandler.RemoveAllHandlersFor<RoomGroupType>();
			SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
			SelectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
			SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
			SelectionEventHandler.RemoveAllHandlersFor<Frontend.Controls.WPF.TreeView.RootModel>();
			SelectionEventHandler.RemoveAllHandlersFor<IExternalSpatialStructure>();
			SelectionEventHandler.RemoveAllHandlersFor<IOccurrenceMatchResult>();
			Scope.For<IExternalRoom>().Selection.Changed.After -= OnRoomSelectionChanged;
			Scope.For<Desktop.Rooms.Area.RoomLevels.ExternalRoomCollection>().Selection.Changed.After -= OnExternalRoomCollectionSelected;
			Scope.For<Room>().Selection.Highlight.After -= OnRoomHighlighted;
			Scope.For<Occurrence>().Selection.Highlight.After -= OnOccurrenceHighlighted;
			Scope.For<IOccurrenceMatchResult>().Selection.Highlight.After -= OnOccurrenceMatchResultHighlighted;
			subscribing = false;
		}

		/// <summary>
		/// Only checks that something is selected; the project objects themselves are not used. The
		/// empty filter colors every room by its level color.
		/// </summary>
		private void OnProjectEntitySelectionChanged(IList<ProjectEntity> projects)
		{
			if (!projects.Any() || !ExternalDataSourceRegistry.IsConnected)
			{
				return;
			}

			// The lambda reads StrValue of this level color attribute. GetRoomsWithColorProperty
			// requests the same mapping, which is why the value is present on the loaded rooms.
			var colorProperty = RoomBuilder.Mapper.GetProperty<string>(x => x.RoomLevel.Color);
			HighlightByDbRooms(DbFilter.Empty, room => (((Attribute<DbAttributeDefinition>)(room.GetAttribute(colorProperty))).StrValue));
		}

		private void OnRoomLevelSelectionChanged(IList<RoomLevel> levels)
		{
			if (!levels.Any() || !ExternalDataSourceRegistry.IsConnected)
			{
				return;
			}

			var colorProperty = RoomBuilder.Mapper.GetProperty<string>(x => x.RoomLevel.Color);
			// Only the first selected level builds the filter, even when several are selected.
			HighlightByDbRooms(RoomFilters.FilterByLevel(levels.First().Id), room => (((Attribute<DbAttributeDefinition>)(room.GetAttribute(colorProperty))).StrValue));
		}

		private void OnExternalRoomCollectionSelected(IList<Desktop.Rooms.Area.RoomLevels.ExternalRoomCollection> selection)
		{
			// Returns on an empty selection; this handler is hooked directly to Changed.After,
			// without the shared selection wrapper.
			var level = selection.FirstOrDefault();
			if (level == null)
			{
				return;
			}

			// Every IfcRoom of the first collection is colored red. External rooms of other kinds
			// are dropped by OfType.
			NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);

			var guids = level.ExternalRooms.OfType<IfcRoom>().Select(o => o.IfcObject.GlobalId.ToString());
			NavigationHandler.ClearHighlightedAndColoredObjects();
			NavigationHandler.ColorObjects(Color.Red, guids);
		}

		/// <summary>
		/// An empty list clears the viewer and then marks nothing. No connection check is made
		/// here; the handler is only attached while connected.
		/// </summary>
		private void OnRoomSelectionChanged(IList<IExternalRoom> rooms)
		{
			NavigationHandler.ClearHighlightedAndColoredObjects();
			var guids = rooms.OfType<IfcRoom>().Select(o => o.IfcObject.GlobalId.ToString());
			NavigationHandler.SetOnlyTheseObjectsHighlighted(guids, IfcViewerNavigationHandler.HighlightMode.Mark);
		}

		/// <summary>
		/// Asks for two attribute definitions, but OfType&lt;DbAttributeDefinition&gt; drops any
		/// that is not a DbAttributeDefinition. The key definition is loaded only if it is one.
		/// </summary>
		private IList<Room> GetRoomsWithColorProperty(DbFilter filter)
		{
			var keyDefinition = configProvider.Value.GetConfiguration().GaltenixAttributeKeyDefinition;
			IEnumerable<IAttributeDefinition> properties = new IAttributeDefinition[]
			{
				RoomBuilder.Mapper.GetProperty<string>(x => x.RoomLevel.Color),
				keyDefinition
			};

			return RoomBuilder.GetItems(properties.OfType<DbAttributeDefinition>().AsReadOnly(), filter);
		}

		/// <summary>
		/// With no group selected the viewer is cleared. Otherwise rooms are filtered by project
		/// id, group type name and group name, and colored through the group type's mapper.
		/// </summary>
		private void OnRoomGroupSelectionChanged(IList<RoomGroup> groups)
		{
			var selection = groups.FirstOrDefault();

			if (selection == null)
			{
				NavigationHandler.ClearHighlightedAndColoredObjects();
				return;
			}

			// The group's color is looked up by its group type id, so groups of the same type
			// share one color mapping.
			var filter = RoomFilters.FilterByGroup(project.Id, selection.GroupType.Name, selection.Name);
			HighlightGroupById(selection.GroupType.Id, filter);
		}

		/// <summary>
		/// With nothing selected, the viewer goes back to Spaces with no colors. Otherwise rooms of
		/// that type in the project are filtered, and its id also selects the color mapping.
		/// </summary>
		private void OnRoomGroupTypeSelectionChanged(IList<RoomGroupType> roomGroupTypes)
		{
			var selection = roomGroupTypes.FirstOrDefault();

			if (selection == null)
			{
				NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);
				NavigationHandler.ClearHighlightedAndColoredObjects();
				return;
			}

			var filter = RoomFilters.FilterByRoomGroupType(project.Id, selection.Id);
			HighlightGroupById(selection.Id, filter);
		}

		private void OnClassificationEntrySelectionChanged(IList<ClassificationEntry> classificationEntries)
		{
			var entry = classificationEntries.FirstOrDefault();

			if (entry == null)
			{
				return;
			}

			// The constant key puts every matching room into a single group, so all of them get
			// this one fixed color.
			HighlightByDbRooms(RoomFilters.FilterByClassificationEntry(entry), room => "#FA3FE882");
		}

		/// <summary>
		/// Any selected classification type resets the viewer to Spaces with nothing colored.
		/// </summary>
		private void OnClassicationTypeSelectionChanged(IList<ClassificationType> obj)
		{
			if (!obj.Any())
			{
				return;
			}

			NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);
			NavigationHandler.ClearHighlightedAndColoredObjects();
		}

		private void OnOccurrenceSelectionChanged(IList<Occurrence> occurrences)
		{
			var selection = occurrences.ToList();

			// While this pane has focus, occurrence selection leaves the viewer untouched.
			if (Scope.Focus.GetFocusedPaneViewModelType() == typeof(Desktop.Common.Occurrences.ExternalComparison.OccurrenceMatchListInRoomPerspectivePaneViewModel))
			{
				return ;
			}

			var externalSource = ExternalDataSourceRegistry.GetCurrent();
			if (externalSource == null || !selection.Any())
			{
				NavigationHandler.SetOnlyTheseObjectsHighlighted(new string[] { }, IfcViewerNavigationHandler.HighlightMode.Mark);
				return;
			}

			// In Item mode the IFC guids stored for each occurrence are marked. Otherwise the IFC
			// rooms linked to the occurrences' rooms are marked.
			if (HighlightArticleOption == HighlightOccurrenceOption.Item)
			{
				IEnumerable<string> guids = new List<string>();

				// The first delegate fills the captured guids local and the second one reads it.
				// If the query fails, guids stays an empty list and nothing is marked.
				Async(() =>
				{
					var ids = selection.Select(occurrence => occurrence.Id).AsList();
					if (!ids.Any())
					{
						return;
					}

					// The ids are joined into the IN list; for example, ids 4 and 9 give "IN
					// (4,9)".
					var sql = "SELECT occurrence_id, ifc_guid FROM occurrence_guid WHERE occurrence_id IN ({0})".FormatWith(string.Join(",", ids));
					var results = Executer.ExecuteQuery(sql);
					if (results.Success)
					{
						guids = results.Select(r => r["ifc_guid"] as string).ToList();
					}
				}, () => NavigationHandler.SetOnlyTheseObjectsHighlighted(guids.ToList(), IfcViewerNavigationHandler.HighlightMode.Mark));
			}
			else
			{
				IEnumerable<string> guids = new List<string>();
				Async(() =>
				{
					var handler = externalSource.GetObjectHandler<Room, IExternalRoom>();
					var globalIdAttribute = handler.ExternalAttributeManager.GetAllExternalAttributeDefinitions().FirstOrDefault(p => p.StringId == IfcConfigKey.ToKey("GlobalId"));

					if (globalIdAttribute == null)
					{
						NavigationHandler.SetOnlyTheseObjectsHighlighted(new string[] { }, IfcViewerNavigationHandler.HighlightMode.Mark);
						return;
					}

					// Occurrences without a Room are dropped before matching, and only linked
					// matches contribute an external room.
					var rooms = selection.Select(o => o.Room).IgnoreNulls().ToList();
					var matchResult = handler.GetMatchResult(rooms);
					var externalRooms = matchResult.Linked.Select(l => l.ExternalElement);

					// Select is deferred here, so each GlobalId value is read when the completion
					// delegate enumerates guids.
					guids = externalRooms.Select(o => o.GetElementValue(globalIdAttribute).StringValue);
				}, () => NavigationHandler.SetOnlyTheseObjectsHighlighted(guids, IfcViewerNavigationHandler.HighlightMode.Mark));
			}
		}

		private void OnRootModelSelectionChanged()
		{
			NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);
			NavigationHandler.ClearHighlightedAndColoredObjects();
		}

		/// <summary>
		/// With no IFC spatial structure selected, the viewer shows everything and is cleared.
		/// </summary>
		private void OnSpatialStructureSelectionChanged(IList<IExternalSpatialStructure> spatials)
		{
			var structure = spatials.OfType<IfcSpatialStructure>().FirstOrDefault();

			if (structure == null)
			{
				NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.All);
				NavigationHandler.ClearHighlightedAndColoredObjects();
				return;
			}

			// Only the first IFC object of the structure decides the view. A project, site or
			// building gives the All view scoped to its id, a storey gives the Storey view, and
			// any other type changes nothing.
			var ifcStructures = structure.IfcObjects.First();
			var globalId = ifcStructures.GlobalId.ToString();

			if (ifcStructures is IfcProject || ifcStructures is IfcSite || ifcStructures is IfcBuilding)
			{
				NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.All, new[] { globalId });
				return;
			}

			if (ifcStructures is IfcBuildingStorey)
			{
				NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Storey, new[] { globalId });
			}
		}

		/// <summary>
		/// In Spaces view the viewer first switches to SpaceDetails and zooms. Item mode then marks
		/// the instance ids of all results; a null result or null ExternalInstances adds no ids.
		/// </summary>
		private void OnOccurrenceMatchResultSelectionChanged(IList<IOccurrenceMatchResult> matchResults)
		{
			if (matchResults == null)
			{
				return;
			}

			if (NavigationHandler.CurrentViewType == IfcViewerNavigationHandler.ViewType.Spaces)
			{
				HighlightMarkedObjects();
			}

			if (HighlightArticleOption == HighlightOccurrenceOption.Item)
			{
				NavigationHandler.SetOnlyTheseObjectsHighlighted(matchResults.SelectMany(egi => egi?.ExternalInstances != null ? egi.ExternalInstances.Select(i => i.Id) : new List<string>()), IfcViewerNavigationHandler.HighlightMode.Mark);
			}
		}

		/// <summary>
		/// The highlight handlers ignore their arguments and all end in HighlightMarkedObjects.
		/// </summary>
		private void OnRoomHighlighted(IEnumerable<Room> rooms)
		{
			HighlightMarkedObjects();
		}

		private void OnOccurrenceHighlighted(IEnumerable<Occurrence> occurrences)
		{
			HighlightMarkedObjects();
		}

		private void OnOccurrenceMatchResultHighlighted(IEnumerable<IOccurrenceMatchResult> matchResults)
		{
			// Passing null is harmless because OnOccurrenceHighlighted does not read its argument.
			OnOccurrenceHighlighted(null);
		}

		private void HighlightMarkedObjects()
		{
			// The view type is switched before zooming.
			NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.SpaceDetails);
			NavigationHandler.ZoomInTop();
		}

		/// <summary>
		/// The view is switched to Spaces before the data source check, so it changes even when no
		/// source is current. A missing GlobalId attribute only clears the viewer.
		/// </summary>
		private void HighlightByDbRooms(DbFilter filter, Func<Room, string> groupByFunc)
		{
			NavigationHandler.SetViewType(IfcViewerNavigationHandler.ViewType.Spaces);

			var dataSource = ExternalDataSourceRegistry.GetCurrent();
			if (dataSource == null)
			{
				return;
			}

			var handler = dataSource.GetObjectHandler<Room, IExternalRoom>();
			var globalIdAttribute = handler.ExternalAttributeManager.GetAllExternalAttributeDefinitions().FirstOrDefault(p => p.StringId == IfcConfigKey.ToKey("GlobalId"));

			if (globalIdAttribute == null)
			{
				NavigationHandler.ClearHighlightedAndColoredObjects();
				return;
			}

			// Filled by the first delegate with linked matches grouped by groupByFunc applied to
			// each GaltenixItem, then read by the second delegate.
			IEnumerable<IGrouping<string, LinkedItemBase<IExternalRoom, Room>>> grouped = null;
			AsyncHelper.Async(View, () =>
			{
				var rooms = GetRoomsWithColorProperty(filter);
				var linked = handler.GetMatchResult(rooms).Linked;

				grouped = linked.GroupBy(l => groupByFunc(l.GaltenixItem));
			}, () =>
			{
				// Previous colors are cleared only once the new groups are ready.
				NavigationHandler.ClearHighlightedAndColoredObjects();

				foreach (var group in grouped)
				{
					var colorKey = group.Key;
					var guids = group.Select(r => r.ExternalElement.GetElementValue(globalIdAttribute).StringValue);
					// A null key keeps this default Color. For example, the key "Red" converts to
					// Color.Red, and every GlobalId in that group is colored with it.
					var color = new Color();
					if (colorKey != null)
					{
						var obj = colorConverter.ConvertFromString(colorKey);
						if (obj != null)
						{
							color = (Color)obj;
						}
					}

					NavigationHandler.ColorObjects(color, guids);
				}
			});
		}

		/// <summary>
		/// Looks up the RoomGroup mapper for this group type id. If there is none, the method
		/// returns before HighlightByDbRooms, so even the view type stays as it was.
		/// </summary>
		private void HighlightGroupById(int groupId, DbFilter filter)
		{
			var propertyMapper = itemPropertyMapperFactory.Get<Room>().GetExtraRelatedMapper<RoomGroup>(groupId);
			if (propertyMapper == null)
			{
				return;
			}

			var colorProperty = propertyMapper.GetProperty<string>(i => i.Color);

			// A null color value yields a null key, and those rooms get the default Color in
			// HighlightByDbRooms.
			HighlightByDbRooms(filter, room => room.GetValue(colorProperty)?.ToString());
		}
	}
}
