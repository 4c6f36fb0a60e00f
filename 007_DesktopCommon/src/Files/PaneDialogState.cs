/*
 * Drives a file dialog embedded in a pane with Undo and Save, delegating both availability checks
 * and actions to the context.
 */
namespace Desktop.Common.Files {
	public class PaneDialogState : IDialogState
	{
		private readonly IDialogStateContext context;

		public PaneDialogState(IDialogStateContext context)
		{
			this.context = context;
		}

		public ButtonStates ButtonsToShow => ButtonStates.UndoSave;
		public bool CanSave => context.CanSave();
		public bool CanUndo => context.CanUndo();

		public void OnSave()
		{
			context.Save();
		}

		public void OnUndo()
		{
			context.Undo();
		}
	}
}
