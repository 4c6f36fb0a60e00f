/*
 * Holds the RDS view filters for rooms and the current one. It lets a caller select a filter and
 * exposes a weak event raised when the current filter changes.
 */
namespace Desktop.Common.Filter
{
	using System.Collections.Generic;
    using Domain;
    using Infrastructure.Notification;

	public interface IRoomRdsViewFilterManager
	{
		WeakEvent CurrentViewFilterChanged { get; set; }
        IEnumerable<IRdsViewFilter> ViewFilters { get; }
		IViewFilter GetCurrentViewFilter();
		void SelectViewFilter(IViewFilter viewFilter);
	}
}
