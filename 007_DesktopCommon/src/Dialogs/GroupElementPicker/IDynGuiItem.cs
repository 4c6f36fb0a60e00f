/*
 * Base contract that gives picker items a label and a help text.
 */
namespace Desktop.Common.Dialogs.GroupElementPicker
{
	public interface IDynGuiItem
	{
		string Label { get; }
		string HelpText { get; }
	}
}
