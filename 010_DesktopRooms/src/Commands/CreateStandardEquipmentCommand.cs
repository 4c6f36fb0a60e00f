/*
 * Moves the selected, non-deleted rooms' equipment list of one type to standard status. Rooms with
 * no list are first given a standard list from a template picked in a dialog; rooms whose list is
 * derived are then converted after a confirmation. Each successful group edit is followed by an
 * edit event built from a freshly reloaded cache.
 */
using System;
using System.Linq;
using Desktop.Common;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.DialogServices.DialogConfigurations;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class CreateStandardEquipmentCommand : EquipmentTransitionCommand
	{
		private readonly IMessageBoxService messageBox;
		private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;

		public CreateStandardEquipmentCommand(
			Mediator scope,
			IUserPermission userPermission,
			EquipmentListType type,
			IEquipmentListService service,
			IMessageBoxService messageBox,
			Lazy<ICommonRoomTemplateDialogs> dialogService,
			IRoomEquipmentTypeCache cache) : base(scope, type, userPermission, service, cache)
		{
			this.messageBox = messageBox;
			this.dialogService = dialogService;
			this.RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title { get { return Language.GetLang("LANG_CREATE_STANDARD_EQUIPMENT"); } }

		/// <summary>
		/// Enabled for a non-empty selection when every cached list of this type is derived or not
		/// set; any unique or standard list disables it.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
			var selectedRooms = this.GetRoomSelection();

			if (selectedRooms.Count == 0)
			{
				return false;
			}

			var roomEquipmentTypes = this.GetRoomEquipmentTypes(selectedRooms, false).ToList();

			if (roomEquipmentTypes.Count == 0)
			{
				return true;
			}

			return roomEquipmentTypes.All(t => t.EquipmentStatus == EquipmentStatus.Derived || t.EquipmentStatus == EquipmentStatus.NotSet);
		}

		protected override bool ReturningExecute(object parameter)
		{
			var selectedRooms = this.GetRoomSelection();
			var roomsNotCreated = this.RoomsWithNoEquipmentList(selectedRooms).AsList();

			// The template dialog opens only when some room lacks a list; cancelling it returns
			// false before any change.
			if (roomsNotCreated.Any())
			{
				var configuration = new SelectEquipmentTemplateDialogConfiguration(this.Type);
				var template = this.dialogService.Value.SelectEquipmentTemplate(configuration);

				if (template == null)
				{
					return false;
				}

				// CreateStandard gets the whole group and the template id, not the single room
				// passed to the lambda.
				if (this.Scope.For<Room>().Edit.ExecuteMany(roomsNotCreated, r => this.Service.CreateStandard(template.Id, this.Type, roomsNotCreated)))
				{
					this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(roomsNotCreated, true));
				}
			}

			// Computed after the creation step above, from each room's own lookup of its list of
			// this type.
			var roomsFromTemplate = this.RoomsWithEquipmentList(selectedRooms, EquipmentStatus.Derived).AsList();

			if (roomsFromTemplate.Any())
			{
				// Declining returns false, so the base class skips its cache clear even if rooms
				// were given lists above.
				if (!this.messageBox.Confirm(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_STANDARD_FROM_DERIVED"), Language.GetLang("LANG_CONFIRM_CHANGE")))
				{
					return false;
				}

				// Unlike the creation step, this passes the lambda's room on its own and no
				// template id.
				if (this.Scope.For<Room>().Edit.ExecuteMany(roomsFromTemplate, r => this.Service.CreateStandard(this.Type, r)))
				{
					this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(roomsFromTemplate, true));
				}
			}

			// Returns true even when an ExecuteMany above reported failure.
			return true;
		}
	}
}
