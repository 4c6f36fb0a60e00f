/*
 * Declares room view-filter management: the available filters, reading and selecting the current
 * one, and a weak change event.
 */
using System.Collections.Generic;
using Infrastructure.Notification;

namespace Domain
{
	public interface IRoomRdsViewFilterManager
	{
		WeakEvent CurrentViewFilterChanged { get; set; }
		IEnumerable<IRdsViewFilter> ViewFilters { get; }

		IViewFilter GetCurrentViewFilter();

		void SelectViewFilter(IViewFilter viewFilter);
	}
}
