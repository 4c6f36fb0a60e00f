/*
 * Declares the room sync dialog service, whose second overload filters the model by a
 * GetObjectsOption rather than the DefaultArchicadFilter enum declared beside it.
 */
namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
	public enum DefaultArchicadFilter
	{
		SelectedZone = 0,
		CurrentFloor = 1,
		Default = 2
	}

	public interface ISyncRoomDialogService
	{
		void ShowSyncRoomDialog(out string syncResult, out string errorMessage);
		void ShowSyncRoomDialog(out string syncResult, out string errorMessage, GetObjectsOption modelFilter);
	}
}
