/*
 * Tree node for the group element picker: a labelled group that holds subgroups and elements.
 */
namespace Desktop.Common.Dialogs.GroupElementPicker
{
	using System.Collections.Generic;

	public interface IAvailableGroup : IDynGuiItem
	{
		IEnumerable<IAvailableGroup> SubGroups { get; }
		IEnumerable<IAvailableGroupElement> GroupElements { get; }
	}
}
