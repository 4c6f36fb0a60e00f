/*
 * Picker entry for one available element, adding its key, definition, string id, flag name and
 * group name.
 */
namespace Desktop.Common.Dialogs.GroupElementPicker
{
	using Infrastructure.DynGUI;
    using Domain.DynGui;

	public interface IAvailableGroupElement : IDynGuiItem
	{
		GroupElementKey Key { get; }
		IElementDefinition GroupElement { get; }
		string StringId { get; }
		string FlagName { get; }
		string GroupName { get; }
	}
}
