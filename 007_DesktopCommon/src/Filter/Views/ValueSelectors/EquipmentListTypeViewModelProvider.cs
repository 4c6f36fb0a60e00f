/*
 * Supplies the equipment list type options for the multi-select selector, one per cached equipment
 * list type, ordered and labeled by name.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Desktop.Common.Filter.ViewModels.ValueSelectors;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public class EquipmentListTypeViewModelProvider : IValueViewModelProvider
	{
		private readonly IItemCache itemCache;

		public EquipmentListTypeViewModelProvider(IItemCache itemCache)
		{
			this.itemCache = itemCache;
		}

		public IEnumerable<MultiSelectRelationValueViewModel> GetAll()
		{
			// Materialized into a list, so the options reflect the cache at the time of the call.
			return new List<MultiSelectRelationValueViewModel>(itemCache.Items<EquipmentListType>().OrderBy(elt => elt.Name).Select(r => new MultiSelectRelationValueViewModel(r, r.Name)));
		}
	}
}
