/*
 * Keeps the active filter conditions, one per StringId, and applies the value when a filter is
 * added.
 */
using System;
using System.Collections.Generic;

namespace Domain.Services.FilterConditions
{
    public class FilterConditionManager : IFilterConditionManager
    {
        private readonly Dictionary<string, IFilterCondition> activeFilters;

        public FilterConditionManager()
        {
            // Ids compare case-insensitively, so "Code" and "code" share one slot.
            this.activeFilters = new Dictionary<string, IFilterCondition>(StringComparer.OrdinalIgnoreCase);
        }

        public IReadOnlyDictionary<string, IFilterCondition> ActiveFilters => this.activeFilters;

        public void AddFilter(IFilterCondition condition, object filterValue)
        {
            // The value is applied before storing, so a SetValue that throws leaves the dictionary
            // unchanged. A later condition with the same id replaces the earlier one, and
            // ClearFilter removes by id, not by instance.
            condition.SetValue(filterValue);
            this.activeFilters[condition.StringId] = condition;
        }

        public void ClearFilter(IFilterCondition condition)
        {
            this.activeFilters.Remove(condition.StringId);
        }
    }
}
