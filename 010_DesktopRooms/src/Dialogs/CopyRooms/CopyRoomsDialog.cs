/*
 * Shows the copy-rooms view as a modal dialog and turns the user's choices into a copy count and a
 * target room level, or into null when the modal does not report confirmation.
 */
using Desktop.Common;
using Desktop.Common.Dialogs;
using Frontend.WPF.Dialogs;
using Language = Languages.Language;

namespace Desktop.Rooms.Dialogs.CopyRooms
{
	internal class CopyRoomsDialog : ICopyRoomsDialog
	{
		private readonly IDialogHelper dialogHelper;

		public CopyRoomsDialog(IDialogHelper dialogHelper)
		{
			this.dialogHelper = dialogHelper;
		}

		public CopyRoomDialogResult AskUserForCopyDetails()
		{
			var copyRoomsView = new CopyRoomsView();
			var copyRoomsViewModel = (CopyRoomsViewModel) copyRoomsView.DataContext;

			if(dialogHelper.ShowModal(copyRoomsView, copyRoomsViewModel, Language.GetLang("LANG_COPY_ROOMS_TO")))
			{
				return new CopyRoomDialogResult
				       	{
				       		CopyCount = copyRoomsViewModel.Count,
				       		TargetRoomLevel = copyRoomsViewModel.SelectedRoomLevel
				       	};
			}

			// Callers must check for null before reading CopyCount or TargetRoomLevel.
			return null;
		}
	}
}
