/*
 * Builds the toolbar group for one plain equipment list type, with buttons to add an occurrence to
 * the room, create unique, template-based, derived or copied equipment, and delete. The memberless
 * IEquipmentListToolbarGroup interface lets RoomsOccurrenceTab work with either this group or its
 * finishes counterpart for each list type.
 */
using Desktop.Common.Toolbar.Controls;
using Domain;
using Languages;
using Frontend.Infrastructure.Notification;
using Desktop.Rooms.Commands;

namespace Galtenix.Client.MainViews.Rooms
{
	/// <summary>
	/// The equipment group of one list type on the rooms' equipment tab (plain or finishes list).
	/// </summary>
	internal interface IEquipmentListToolbarGroup : IToolbarGroupViewModel
	{
	}

	internal class EquipmentListToolbarGroup : ToolbarGroupViewModel, IEquipmentListToolbarGroup
	{
		/// <summary>
		/// The commands arrive already built, so the caller decides which instances the buttons
		/// use. The occurrence command leads, followed by the four create commands and then delete.
		/// </summary>
		public EquipmentListToolbarGroup(Mediator scope, EquipmentListType type, CreateUniqueEquipmentCommand uniqueCommand, CreateStandardEquipmentCommand standardEquipmentCommand, CreateDerivedEquipmentCommand derivedEquipmentCommand, CreateCopiedEquipmentCommand copiedEquipmentCommand, CreateRoomOccurrenceCommand createOccurrenceCommand, DeleteEquipmentCommand deleteEquipmentCommand)
			: base(new[]
			{
				new ToolbarButtonViewModel(scope, createOccurrenceCommand, "OccurrenceInRoomIcon", "AddIcon")
				{
					ToolTipConstant = "LANG_TOOLTIP_ADD_TO_ROOM"
                },
				
				new ToolbarButtonViewModel(scope, uniqueCommand, "EquipmentListIcon", "UniqueIcon"),
				new ToolbarButtonViewModel(scope, standardEquipmentCommand, "EquipmentListIcon", "FromTemplateIcon"),
				new ToolbarButtonViewModel(scope, derivedEquipmentCommand, "EquipmentListIcon", "DerivedIcon"),
				new ToolbarButtonViewModel(scope, copiedEquipmentCommand, "EquipmentListIcon", "CopyIcon"),
				new ToolbarButtonViewModel(scope, deleteEquipmentCommand, "EquipmentListIcon", "DeleteOverlayIcon")
			})
		{
			// The header is taken from the list type's name, so two list types give two groups,
			// each with its own header.
			Header = type.Name;
			IconName = "EquipmentListIconBw";
        }
	}
}
