/*
 * Duplicates the selected non-deleted rooms onto a room level chosen in a dialog, then shows the
 * copies if that level is visible from the current one. The copy runs inside a callback passed to
 * the Room add pipeline. That callback opens the copy dialog, performs the copy, and stores the
 * target level and the new rooms in locals. ShowRoomCopiesIfNecessary then reads those locals to
 * fire the add-after event and select the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class CopyRoomCommand : DesktopCommand
	{
		private readonly IUserPermission userPermission;
		private readonly Lazy<ICopyRoomsDialog> roomOperationsDialog;
		private readonly Lazy<IRoomService> roomService;
		private readonly Lazy<IRoomLevelService> roomLevelService;
		public override string Title { get { return Language.GetLang("LANG_COPY_ROOM"); } }

		public CopyRoomCommand(Mediator scope, IUserPermission userPermission, Lazy<IRoomService> roomService, Lazy<IRoomLevelService> roomLevelService, Lazy<ICopyRoomsDialog> roomOperationsDialog)
			: base(scope)
		{
			this.userPermission = userPermission;
			this.roomService = roomService;
			this.roomLevelService = roomLevelService;
			this.roomOperationsDialog = roomOperationsDialog;
			RefreshCanExecuteWhenSelectionChange<Room>();
		}

		protected override bool CanExecuteCore(object parameter)
		{
			return Scope.For<Room>().Selection.Get().Any(r => !r.Deleted);
		}

		protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
		    new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

		protected override void ExecuteCore(object parameter)
		{
			var roomsToCopy = Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();
			// Returning here keeps the dialog from opening when every selected room is deleted.
			if (!roomsToCopy.Any()) return;

			var copies = new List<Room>();
			RoomLevel targetRoomLevel = null;

			Func<IList<Room>, bool> func = rooms =>
			{
				CopyRoomDialogResult dialogResult = roomOperationsDialog.Value.AskUserForCopyDetails();
				// All three conditions must hold; a null result, a count of zero or less, or no
				// target level makes the callback return false and nothing is copied.
				if (dialogResult != null && dialogResult.CopyCount > 0 && dialogResult.TargetRoomLevel != null)
				{
					targetRoomLevel = dialogResult.TargetRoomLevel;
					copies.AddRange(roomService.Value.Copy(roomsToCopy, dialogResult.TargetRoomLevel, dialogResult.CopyCount));
					return true;
				}
				return false;
			};
			var emptyRoomsList = new List<Room>();
			if (!Scope.For<Room>().Add.ExecuteMany(emptyRoomsList, func)) { return; }

			ShowRoomCopiesIfNecessary(targetRoomLevel, copies);
		}

		private void ShowRoomCopiesIfNecessary(RoomLevel targetRoomLevel, IList<Room> copies)
		{
			// SingleOrDefault gives null when no level is selected, which skips the display step,
			// and throws if more than one level is selected.
			var currentRoomLevel = Scope.For<RoomLevel>().Selection.Get().SingleOrDefault();
			if (currentRoomLevel == null) return;

			var currentRoomLevelIsParent = roomLevelService.Value.IsRoomLevelParentOfOtherRoomLevel(currentRoomLevel.Id, targetRoomLevel.Id);
			var roomWasCopiedToCurrentLevel = (currentRoomLevel.Id == targetRoomLevel.Id);

			// Example: with level A current, copies placed on A, or on a level the service reports
			// A as parent of, are announced and selected; copies placed on an unrelated level
			// leave the view as it was.
			if (currentRoomLevelIsParent || roomWasCopiedToCurrentLevel)
			{
				Scope.For<Room>().Add.After.Fire(copies);
				Scope.For<Room>().Selection.Set(copies);
			}			
		}
	}
}
