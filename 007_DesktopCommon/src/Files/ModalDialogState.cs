/*
 * Drives a modal file dialog with OK and Cancel, where Cancel is always available and closes the
 * dialog instead of reverting changes.
 */
namespace Desktop.Common.Files {
	public class ModalDialogState : IDialogState
	{
		private readonly IDialogStateContext context;

		public ModalDialogState(IDialogStateContext context)
		{
			this.context = context;
		}

		public ButtonStates ButtonsToShow => ButtonStates.OkCancel;
		public bool CanSave => context.CanSave();
		public bool CanUndo => true;

		public void OnSave()
		{
			context.Save();
		}

		public void OnUndo()
		{
			context.Close();
		}
	}
}
