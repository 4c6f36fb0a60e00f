/*
 * Save, undo and close actions for a dialog, with checks for whether save or undo is possible.
 */
namespace Desktop.Common.Files
{
	public interface IDialogStateContext
	{
		void Save();
		void Undo();
		void Close();
		bool CanSave();
		bool CanUndo();
	}
}
