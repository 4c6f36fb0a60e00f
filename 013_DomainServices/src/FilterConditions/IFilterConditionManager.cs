/*
 * Declares a holder of active filter conditions, exposed as a read-only dictionary keyed by
 * string, with AddFilter pairing a condition with its value.
 */
namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IFilterConditionManager {
        IReadOnlyDictionary<string, IFilterCondition> ActiveFilters { get; }
        void AddFilter(IFilterCondition condition, object filterValue);

        void ClearFilter(IFilterCondition condition);
    }
}
