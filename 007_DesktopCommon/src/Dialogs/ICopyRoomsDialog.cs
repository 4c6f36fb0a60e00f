/*
 * Asks the user for room copy details and returns them as a CopyRoomDialogResult.
 */
namespace Desktop.Common.Dialogs
{
    public interface ICopyRoomsDialog
	{
		CopyRoomDialogResult AskUserForCopyDetails();
    }
}
