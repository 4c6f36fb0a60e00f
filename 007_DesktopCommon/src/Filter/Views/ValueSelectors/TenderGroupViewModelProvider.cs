/*
 * Builds one option per cached TenderGroup, ordered by Code and labelled with CodeAndName. Code is
 * only the sort key, while TenderGroupValueSelector identifies the groups by Id. Each call returns
 * new option objects.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class TenderGroupViewModelProvider : IValueViewModelProvider
    {
        private readonly IItemCache itemCache;
        public TenderGroupViewModelProvider(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IEnumerable<MultiSelectRelationValueViewModel> GetAll()
        {
            return new List<MultiSelectRelationValueViewModel>(itemCache.Items<TenderGroup>().OrderBy(tg => tg.Code)
                .Select(r => new MultiSelectRelationValueViewModel(r, r.CodeAndName)));
        }
    }
}
