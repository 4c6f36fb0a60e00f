/*
 * Supplies the picker with the already included elements, and with all available elements as a
 * group hierarchy.
 */
namespace Desktop.Common.Dialogs.GroupElementPicker
{
	using System.Collections.Generic;

	public interface IGroupElementDataProvider
	{
		IEnumerable<IIncludedGroupElement> GetIncludedGroupElements();
		IEnumerable<IAvailableGroup> GetAllAvailableGroupElementsAsHierarchy();
	}
}
