namespace Desktop.Common.Files
{
	/// <summary>
	/// Identifies the required Vulcan Save Button functionality
	/// </summary>
	public interface IDialogState
	{
		/// <summary>
		/// Gets value determining if the Save button will show 
		/// </summary>
		ButtonStates ButtonsToShow { get; }

		/// <summary>
		/// Gets value determining the enabled stated of the Save button.
		/// Only applies if <see cref="ButtonsToShow"/> == <see cref="ButtonStates.UndoSave"/>
		/// </summary>
		bool CanSave { get; }

		/// <summary>
		/// Gets value determining the enabled stated of the Undo button.
		/// Only applies if <see cref="ButtonsToShow"/> == <see cref="ButtonStates.UndoSave"/>
		/// </summary>
		bool CanUndo { get; }

		/// <summary>
		/// Fires when the user selects the Save button
		/// </summary>
		void OnSave();

		/// <summary>
		/// Fires when the user selects the Undo button
		/// </summary>
		void OnUndo();
	}
}
