/*
 * Adapts a generic link view model so that external zone items can be linked to database rooms,
 * with rooms grouped by room level. Most members are overrides that hand the base class fixed
 * settings, such as prefixed registry keys, display names, default grid columns and permission
 * checks. The configuration manager and the read and write builders are created on first access
 * and cached in private fields. Creating a room follows a fixed order: confirm with the user, save
 * the room, link it, then give it the zone's label as its name if it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD._Services;
using Torvoza.Galtenix.Classes;
using Room = Domain.Room;
using RoomLevel = Domain.RoomLevel;
using DbFilter = Infrastructure.ORM.DbFilter;
using Torvoza.Galtenix.ORM;
using Infrastructure.Syntax;
using Desktop.Common.Registry;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Infrastructure.ORM;
using Infrastructure.Data;
using Infrastructure.ORM.Filter;
using Domain.Services.Rooms;
using Torvoza.Galtenix.ViewModel;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public sealed class LinkZoneViewModel : LinkViewModelBase<AcZoneItem, Room, RoomLevel>
	{
		/// <summary>
		/// Cache fields for the lazily created configuration objects; each stays null until its
		/// property is first read.
		/// </summary>
		private IAttributeConfigurationBuilderWrite configBuilderWrite;

		private IAttributeConfigurationBuilderRead configBuilderRead;

		private RoomConfigurationAttributeDefinitionManager configAttributeManager;

		public LinkZoneViewModel(Frontend.Infrastructure.Notification.Mediator scope, IArchiCADContextProxy acContext, ICanExecuteInTransaction acTransaction, IAcExternalRoomAttributeManager attributeManager, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory, IZoneUnlinkingService unlinkingService, Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, IModelMethodsProvider<AcZoneItem> modelAgent) : base(scope, acContext, acTransaction, attributeManager, columnBuilderFactory, unlinkingService, configEditorViewModelFactory, modelAgent)
		{
			// Computed once at construction; the property has no setter, so this list never
			// changes afterwards.
			SearcheableAttributes = Torvoza.Galtenix.ViewModel.GetRoomFilterTextAttributes.BuildSearcheableAttributes().ToList();
		}

		public override bool ShowHideLinkedGaltenixItems
		{
			get
			{
				return true;
			}
		}

		public override bool IsWriteToGaltenixExpected
		{
			get
			{
				return true;
			}
		}

		public override List<IAttributeDescriptor> SearcheableAttributes { get; }

		protected override Registry.IKey RegKeyDbItemsFilterAttribute
		{
			get
			{
				// Keys are prefixed so this add-on's saved filter, level and flag settings stay
				// separate from those stored under the plain key names.
				return Registry.Key.GaltenixRoomFilterField.WithPrefix("archicad-addon-");
			}
		}

		protected override Registry.IKey RegKeyDbItemsFilterValue
		{
			get
			{
				return Registry.Key.GaltenixRoomFilter.WithPrefix("archicad-addon-");
			}
		}

		protected override Registry.IKey RegKeySelectedLevel
		{
			get
			{
				return Registry.Key.GaltenixLinkRoomLastLevel.WithPrefix("archicad-addon-");
			}
		}

		protected override Registry.IKey RegKeyUpdateDbItemFlag
		{
			get
			{
				return Registry.Key.UpdateRoomWhenLink.WithPrefix("archicad-addon-");
			}
		}

		protected override Registry.IKey RegKeyHideLinkedGaltenixItemsFlag
		{
			get
			{
				// Unlike the other registry keys here, this one is used without the add-on prefix.
				return Registry.Key.HideLinkedGaltenixRooms;
			}
		}

		protected override IConfigurationAttributeDefinitionManager ConfigurationAttributeManager
		{
			get
			{
				// Created on first read and then reused for the life of this view model.
				return this.configAttributeManager ?? (this.configAttributeManager = new RoomConfigurationAttributeDefinitionManager());
			}
		}

		protected override string RegKeyGridListSaver
		{
			get
			{
				return "LinkRoomWindow";
			}
		}

		protected override IAttributeConfigurationBuilderRead ConfigurationBuilderRead
		{
			get
			{
				// Bound to the project that is current at first access; later reads return the
				// cached builder even if ProjectBase.CurrentInstance changes.
				return this.configBuilderRead ?? (this.configBuilderRead = RoomAttributeConfigurationBuilder.GetBuilderRead(ProjectBase.CurrentInstance));
			}
		}

		protected override IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite
		{
			get
			{
				return this.configBuilderWrite ?? (this.configBuilderWrite = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance));
			}
		}

		public Infrastructure.ORM.DbItemBuilder<Room> DbItemBuilder
		{
			get
			{
				return ProjectBase.CurrentInstance.RoomBuilder;
			}
		}

		public override string DialogTitle
		{
			get
			{
				return string.Empty;
			}
		}

		protected override IConvertible OptionGetAllExternalItems
		{
			get
			{
				// When linked items are hidden, only zones without a linked item are requested;
				// otherwise every zone in the view is requested.
				return this.HideLinkedGaltenixItems ? GetZoneOption.OnlyWithNoLinkedItems : GetZoneOption.AllInView;
			}
		}

		protected override string ExternalItemName
		{
			get
			{
				return "Zone";
			}
		}

		protected override string DbItemName
		{
			get
			{
				return "room";
			}
		}

		protected override string ConfigEditorTitle
		{
			get
			{
				return "Room <-> Zone configuration";
			}
		}

		protected override bool IsOneToManyLinkAllowed
		{
			get
			{
				return false;
			}
		}

		protected override Dictionary<AttributeDefinition, int?> DefaultItemListColumns
		{
			get
			{
				// Each key is a mapped Room property and each value is its column width: function
				// number 80, full name 120, program area 60.
				var roomMapper = DbItemMapperManager.GetInstance<Room>();
				return new Dictionary<AttributeDefinition, int?>
					{
						{ roomMapper.GetProperty(x => x.RoomFunctionNumber), 80 },
						{ roomMapper.GetProperty(x => x.FullName), 120 },
						{ roomMapper.GetProperty(x => x.ProgramArea), 60 }
					};
			}
		}

		protected override DbFilter ToBeModeledItemsFilter
		{
			get
			{
				return null;
			}
		}

		public override bool UserHasGaltenixWriteAccess
		{
			get
			{
				// Only the Write level grants access; any other permission level yields false.
				return ProjectBase.CurrentInstance.CurrentUser.RoomRights == PermissionLevel.Write;
			}
		}

		protected override DbFilter GetDbItemFilterByLevelQuery(RoomLevel roomeLevel)
		{
			return RoomFilters.FilterByLevel(roomeLevel.Id);
		}

		protected override ACSyncManager<AcZoneItem, Room> GetNewSyncManager(IAttributeConfigurationExtended currentConfig)
		{
			return new ACSyncManager<AcZoneItem, Room>(currentConfig);
		}

		protected override string GetCurrentLinkInformation(Room dbItem)
		{
			if (dbItem == null)
				return string.Empty;

			// For example, function number "1.01" and name "Office" give "1.01 - Office".
			return dbItem.RoomFunctionNumber + " - " + dbItem.Name;
		}

		protected override Room GetLinkedItem(AcZoneItem externalItem)
		{
			var linkedItemGetter = new GetLinkedDbItem<AcZoneItem, Room>(SelectedAttributeConfiguration, DbItemBuilder);
			// A linked room is resolved only when exactly one distinct zone is selected; in that
			// case the first entry of ExternalItems is used rather than the distinct list.
			if (ExternalItemsDistinctByKey.Count() != 1) // Can't get a linked item for more than 1 zone
				return null;
			return linkedItemGetter.GetLinkedItem(ExternalItems.First());
		}

		protected override IEnumerable<Room> GetItemsByFilter(IEnumerable<DbAttributeDefinition> atts, DbFilter dbFilter)
		{
			// Adds the configured key attribute so that loaded rooms carry the value used for
			// linking; Union drops it if it is already in the list.
			atts = atts.Union(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition.Yield());
			return DbItemBuilder.GetItems(atts.ToList(), dbFilter);
		}

		protected override void CreateNewDbItem()
		{
			// Create a new room in the selected level.
			if (DialogServiceBase.CommonDialogService.ShowMessageBox(this, "This will create a new {1} in {0} and link it. Continue?".FormatWith(SelectedLevel.Label, DbItemName), "Create a new {0} in galteNix".FormatWith(DbItemName), MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
				return;

			var projectLevel = (RoomLevel)SelectedLevel.DataObject;
			var newRoom = new Room() { RoomLevel = projectLevel };
			// The new room is selected before saving so that the later link call attaches the zone
			// to this room.
			SelectedDbItem = newRoom;
			var dbItemPersister = new DbItemPersister<Room>(null);
			// If the save fails, an error is shown and the method returns without linking
			// anything.
			if (!dbItemPersister.Save(newRoom))
			{
				DialogServiceBase.CommonDialogService.ShowMessageBox(this, "The {0} has not been saved to the database and it can't be linked.".FormatWith(DbItemName), "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return;
			}

			// Can be linked
			LinkExternalItem(true);
			// The selected item is read again after linking because the link step may have
			// replaced it.
			newRoom = (Room)SelectedDbItem;

			if (string.IsNullOrEmpty(newRoom.Name)) // The room is saved after linking, store the retrieved name in the room
			{
				// Get the linked room, it may have been updated from galtenix
				DbItemBuilder.Reload(newRoom);
				// Falls back to the label of the first selected zone as the room name, then saves
				// the room a second time to store that name.
				newRoom.Name = ExternalItems.First().Label;
				dbItemPersister.Save(newRoom);
			}
		}

		protected override IEnumerable<RoomLevel> GetLevels()
		{
			// Only levels whose ProjectId matches the current project are returned.
			return DbLevelItemBuilder.Filter(f => f.Where(l => l.ProjectId).IsEqualTo(ProjectBase.CurrentInstance.Id)).Get();
		}

		protected override int GetLevelItemId(RoomLevel item)
		{
			return item.Id;
		}

		protected override int GetLevelItemParentId(RoomLevel item)
		{
			// A level with no parent is reported with parent id 0.
			return item.ParentId ?? 0;
		}

		protected override string GetLevelItemLabel(RoomLevel item)
		{
			// For example, full number "02" and name "Ground" give "02-Ground".
			return item.FullNumber + "-" + item.Name;
		}
	}
}
