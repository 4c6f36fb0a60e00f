namespace Desktop.Common.Files
{
	public enum DialogContext
	{
		/// <summary>
		/// Whether the file dialog runs modally or inside a pane.
		/// </summary>
		Modal, 
		Pane,
		// FileViewModel's name of the modal context (it opens the modal dialog state for it).
		Dialog = Modal
	}
}
