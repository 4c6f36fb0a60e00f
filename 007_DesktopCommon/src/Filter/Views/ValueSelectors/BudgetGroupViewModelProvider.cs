/*
 * Supplies the budget group options for the multi-select selector, one per cached budget group,
 * ordered by code and labeled with code and name.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Desktop.Common.Filter.ViewModels.ValueSelectors;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public class BudgetGroupViewModelProvider : IValueViewModelProvider
	{
		private readonly IItemCache itemCache;

		public BudgetGroupViewModelProvider(IItemCache itemCache)
		{
			this.itemCache = itemCache;
		}

		public IEnumerable<MultiSelectRelationValueViewModel> GetAll()
		{
			// Copied into a list, so callers get a fixed snapshot of the cache at call time.
			return new List<MultiSelectRelationValueViewModel>(itemCache.Items<BudgetGroup>().OrderBy(o => o.Code).Select(r => new MultiSelectRelationValueViewModel(r, r.CodeAndName)));
		}
	}
}
