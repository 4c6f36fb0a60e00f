/*
 * Builds one option per cached Responsibility, ordered by Code and labelled with CodeAndName. Each
 * call creates a new list of new option objects, so selection state is not carried between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class ResponsibilityValueViewModelProvider : IValueViewModelProvider
    {
        private readonly IItemCache itemCache;
        public ResponsibilityValueViewModelProvider(IItemCache itemCache)
        {
            this.itemCache = itemCache;
        }

        public IEnumerable<MultiSelectRelationValueViewModel> GetAll()
        {
            return new List<MultiSelectRelationValueViewModel>(itemCache.Items<Responsibility>().OrderBy(r => r.Code)
                .Select(r => new MultiSelectRelationValueViewModel(r, r.CodeAndName)));
        }
    }
}
