/*
 * Moves the selected rooms' equipment list of one type to derived status. Rooms are split into
 * three groups by the status their list has now: no list, standard from template, or unique. Rooms
 * with no list or a unique list need a template, so the template dialog opens once for both
 * groups. The groups are then converted in that order, with a confirmation before each group that
 * already has a list. A false result tells the base class not to clear the room equipment type
 * cache.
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
	public class CreateDerivedEquipmentCommand : EquipmentTransitionCommand
	{
		private readonly IMessageBoxService messageBoxService;
		private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;

		public CreateDerivedEquipmentCommand(
			Mediator scope,
			IUserPermission userPermission,
			EquipmentListType type,
			IEquipmentListService service,
			IMessageBoxService messageBoxService,
			Lazy<ICommonRoomTemplateDialogs> dialogService,
			IRoomEquipmentTypeCache cache) : base(scope, type, userPermission, service, cache)
		{
			this.messageBoxService = messageBoxService;
			this.dialogService = dialogService;
			this.RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title { get { return Language.GetLang("LANG_CREATE_DERIVED_EQUIPMENT"); } }

		/// <summary>
		/// Enabled only for a non-empty selection of non-deleted rooms where every cached list of
		/// this type is not set, unique or standard from template; when the cache returns no
		/// entries of this type, the command is enabled.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
			var rooms = this.GetRoomSelection();

			if (rooms.Count == 0)
			{
				return false;
			}

			var equipmentStates = this.GetRoomEquipmentTypes(rooms, false).ToList();

			if (equipmentStates.Count == 0)
			{
				return true;
			}

			return equipmentStates.All(t => t.EquipmentStatus.In(EquipmentStatus.NotSet, EquipmentStatus.Unique, EquipmentStatus.StandardFromTemplate));
		}

		protected override bool ReturningExecute(object parameter)
		{
			var rooms = this.Scope.For<Room>().Selection.Get().ToList();
			var roomsWithNoEquipmentList = this.RoomsWithNoEquipmentList(rooms).ToList();
			var roomsWithEquipmentListFromTemplate = this.RoomsWithEquipmentList(rooms, EquipmentStatus.StandardFromTemplate).ToList();
			var roomsWithEquipmentListUnique = this.RoomsWithEquipmentList(rooms, EquipmentStatus.Unique).ToList();
			// Placeholder only: both places that read its Id run only when the dialog below was
			// shown and returned a template, so this placeholder's Id is never passed on.
			var selectedRoomTemplate = new RoomTemplate();

			if (roomsWithNoEquipmentList.Any() || roomsWithEquipmentListUnique.Any())
			{
				var configuration = new SelectEquipmentTemplateDialogConfiguration(this.Type);

				selectedRoomTemplate = this.dialogService.Value.SelectEquipmentTemplate(configuration);

				// Cancelling the dialog stops before any room is changed.
				if (selectedRoomTemplate == null)
				{
					return false;
				}
			}

			// The lambda ignores its room argument and passes the whole no-list group with the
			// chosen template; the edit event fires only if ExecuteMany reports success, after
			// reloading the cache for those rooms.
			if (roomsWithNoEquipmentList.Any() && this.Scope.For<Room>().Edit.ExecuteMany(roomsWithNoEquipmentList, r => this.Service.CreateDerived(selectedRoomTemplate.Id, this.Type, roomsWithNoEquipmentList)))
			{
				this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(roomsWithNoEquipmentList, true));
			}

			if (roomsWithEquipmentListFromTemplate.Any())
			{
				// Declining here returns false even though the no-list group may already be
				// converted, so the base class does not clear the cache.
				if (!this.messageBoxService.Confirm(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_DERIVED_FROM_STANDARD"), Language.GetLang("LANG_CONFIRM_CHANGE")))
				{
					return false;
				}

				// This overload takes no template id, so these rooms are converted without the
				// dialog's choice.
				if (this.Scope.For<Room>().Edit.ExecuteMany(roomsWithEquipmentListFromTemplate, r => this.Service.CreateDerived(this.Type, roomsWithEquipmentListFromTemplate)))
				{
					this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(roomsWithEquipmentListFromTemplate, true));
				}
			}

			if (roomsWithEquipmentListUnique.Any())
			{
				if (!this.messageBoxService.Confirm(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_DERIVED_FROM_UNIQUE"), Language.GetLang("LANG_CONFIRM_CHANGE")))
				{
					return false;
				}

				// Unique rooms get the template chosen in the dialog; only this group reports a
				// failed conversion to the user, and its success fires no edit event here.
				if (!this.Scope.For<Room>().Edit.ExecuteMany(roomsWithEquipmentListUnique, r => this.Service.CreateDerived(selectedRoomTemplate.Id, this.Type, roomsWithEquipmentListUnique)))
				{
					this.messageBoxService.Error(Language.GetLang("LANG_ERROR_IN_EQUIPMENT_LIST_STATUS_CONVERSION"));
					return false;
				}
			}

			return true;
		}
	}
}
