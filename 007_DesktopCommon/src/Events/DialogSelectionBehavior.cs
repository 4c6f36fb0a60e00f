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
		ChangeMainSelection = SetGlobalSelection
	}
}
