/*
 * Adds documents to the currently selected rooms through the shared file-adding base, with several
 * files allowed per pick. Execution hands the Room selection through AddFilesToRooms to the
 * inherited AddFilesToSelection. Availability needs both a static write-room permission and a Room
 * selection that passes the editable check for the same user permission.
 */
using System;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class AddRoomFileCommand : AddFileCommandBase
	{
		private readonly IUserPermission userPermission;

		public AddRoomFileCommand(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileService> genericFileService, Lazy<IFileService> fileService)
			:base(scope, genericFileService, fileService, FileSelectionMode.Multi)
		{
			this.userPermission = userPermission;
			// Changes to the Room selection re-trigger the availability check in CanExecuteCore.
			RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_ADD_DOCUMENTS"); }
		}

		protected override bool CanExecuteCore(object parameter)
		{
			// The static write-room check is not enough on its own; the selected rooms must also
			// pass the editable test for this user.
			return HaveEditableSelection<Room>(userPermission);
		}

		protected override void ExecuteCore(object parameter)
		{
			AddFilesToRooms(Scope.For<Room>().Selection.Get());
		}

		protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
			new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

		private void AddFilesToRooms(System.Collections.Generic.IEnumerable<Domain.Room> rooms)
		{
			AddFilesToSelection(rooms);
		}
	}
}
