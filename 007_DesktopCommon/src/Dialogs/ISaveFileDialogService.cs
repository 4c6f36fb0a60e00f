/*
 * Shows a save file dialog built from the given arguments and returns its result.
 */
namespace Desktop.Common.Dialogs
{

	public interface ISaveFileDialogService
	{
		SaveFileDialogResult ShowSaveFileDialog(SaveFileDialogArgs args);
	}
}
