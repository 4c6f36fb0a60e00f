/*
 * Picker entry for an included element. It does not derive from IDynGuiItem, so it repeats the
 * label and help text itself, and it notifies of property changes.
 */
namespace Desktop.Common.Dialogs.GroupElementPicker
{
	using Infrastructure.DynGUI;
    using Domain.DynGui;
    using System.ComponentModel;

	public interface IIncludedGroupElement : INotifyPropertyChanged
	{
		GroupElementKey Key { get; }
		string Label { get; }
		string HelpText { get; }
		IElementDefinition GroupElement { get; }
		string StringId { get; }
		string GroupLabel { get; }
		// The picker's included list sorts on it.
		string No { get; }
	}
}
