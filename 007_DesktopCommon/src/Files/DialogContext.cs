/*
 * Whether a dialog runs modally or is hosted in a pane.
 */
namespace Desktop.Common.Files
{
	public enum DialogContext
	{
		Modal, 
		Pane
	}
}
