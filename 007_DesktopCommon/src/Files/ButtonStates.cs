/*
 * Which button pair a dialog shows; UndoSave is 0 and OkCancel is 1.
 */
namespace Desktop.Common.Files
{
	public enum ButtonStates
	{
		UndoSave = 0,
		OkCancel = 1
	}
}
