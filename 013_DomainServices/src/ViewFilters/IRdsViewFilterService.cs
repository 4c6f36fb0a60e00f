/*
 * Declares listing the available RDS view filters by an admin flag, and getting a default filter.
 */
using System.Collections.Generic;
using Domain.DynGui;

namespace Domain.Services.ViewFilters
{
	public interface IRdsViewFilterService
	{
		IEnumerable<IRdsViewFilter> GetAvailableViewFilters(bool isAdmin);

		IRdsViewFilter GetDefaultViewFilter();
	}
}
