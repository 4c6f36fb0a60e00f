/*
 * Declares loading every room group type view filter and updating one filter from old to new.
 */
using System.Collections.Generic;

namespace Domain.Services.ViewFilters
{
	public interface IRoomGroupRdsViewFilterService
	{
		IList<IViewFilter> LoadAllRoomGroupTypeViewFilters();

		bool UpdateViewFilter(IViewFilter oldViewFilter, IViewFilter newViewFilter);
	}
}
