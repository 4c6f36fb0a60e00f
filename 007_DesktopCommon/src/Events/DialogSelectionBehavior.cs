namespace Desktop.Common.Events
{
	public enum DialogSelectionBehavior
	{
		/// <summary>
		/// SetGlobalSelection updates the application's global selection, while None leaves it as
		/// it is.
		/// </summary>
		SetGlobalSelection, 
		None,

		// The name callers in other parts give the same behaviour.
		ChangeMainSelection = SetGlobalSelection,

		// Articles opened from an occurrence list: the dialog moves through the list's articles
		// and leaves the main selection as it is.
		ChangeDialogSelectedItemWhenChangingDialogSource = None,
		Partial = None
	}
}
