/*
 * Offers a command that assigns a room to selected occurrences whose RoomId is 0. The command is
 * enabled only when all of these hold: occurrences have focus, the selection is non-empty, every
 * selected occurrence has RoomId 0, and the move service allows the move. Running it publishes a
 * single-room dialog request. The request's callback, AssignOccurrenceToRoom, checks focus and
 * selection again and then does the move between before-edit and after-edit notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Syntax;
using Languages;

namespace Desktop.Common.Occurrences.Commands
{
	public class AssignRoomToOccurrenceWithoutRoomCommand : DesktopCommand
	{
		private readonly IMoveOccurrenceService moveOccurrenceService;
		private readonly HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission;

        public override string Title { get; } = Language.GetLang("LANG_ADD_ARTICLE_TO_ROOM");

		public AssignRoomToOccurrenceWithoutRoomCommand(Mediator scope, IMoveOccurrenceService moveOccurrenceService,
		                                                HasAtLeastLimitedEquipmentPermission atLeastLimitedEquipmentPermission) 
			: base(scope)
		{
			this.moveOccurrenceService = moveOccurrenceService;
			this.atLeastLimitedEquipmentPermission = atLeastLimitedEquipmentPermission;

			// CanExecuteCore reads both the occurrence selection and the focus, so it is evaluated
			// again whenever either one changes.
			this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
			this.RefreshCanExecuteWhenFocusChange();
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new IStaticPermissionCheck[]
			{
				atLeastLimitedEquipmentPermission
			};
		}

		protected override bool CanExecuteCore(object parameter)
		{
			if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
			{
				return false;
			}

			var selectedOccurrence = Scope.For<Occurrence>().Selection.Get();
			
			// All returns true for an empty sequence, so this Any check is what keeps an empty
			// selection disabled.
			var anyOccurrence = selectedOccurrence.Any();
			var occurrencesWithoutRoom = selectedOccurrence.All(o => 
				o.RoomId == 0);

			var canOccurrencesBeMoved = moveOccurrenceService.CanOccurrencesBeMoved(selectedOccurrence);

			return anyOccurrence && occurrencesWithoutRoom && canOccurrencesBeMoved;
		}

		protected override void ExecuteCore(object parameter)
		{
			// The move does not happen in this method but in the callback passed here. The request
			// carries an empty responsibility list and no preset equipment list type or room.
			Messenger.GlobalMessenger.Publish(new RequestSelectSingleRoomDialog(this.AssignOccurrenceToRoom, new List<Responsibility>(),
			                                                Maybe<EquipmentListType>.Nothing, Maybe<Room>.Nothing, Title));
		}

		private void AssignOccurrenceToRoom(Room targetRoom, EquipmentListType equipmentListType)
		{
			// Focus and selection are read again because the callback sees the state when the
			// dialog returns, not when the command ran.
			if (Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
			{
				return;
			}
			var occurences = Scope.For<Occurrence>().Selection.Get();

			if (!occurences.Any())
			{
				return;
			}

			// The && chain short-circuits. If either FireBefore returns false, the move is not
			// attempted, and the FireAfter calls run only when all three steps return true.
			if (Scope.For<EquipmentListType>().Edit.FireBefore(equipmentListType)
			    && Scope.For<Room>().Edit.FireBefore(targetRoom)
			    && Scope.For<Occurrence>().Edit.ExecuteMany(
				    occurences,
				    occurrenceList => moveOccurrenceService
					    .MoveOccurrenceToRoom(occurrenceList, targetRoom, equipmentListType)))
			{
				Scope.For<EquipmentListType>().Edit.FireAfter(equipmentListType);
				Scope.For<Room>().Edit.FireAfter(targetRoom);
			}
		}
	}
}
