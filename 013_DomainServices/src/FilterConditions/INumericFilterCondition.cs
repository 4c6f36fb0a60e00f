/*
 * Extends IFilterCondition with a single numeric filter value, readable as int or double.
 */
namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface INumericFilterCondition : IFilterCondition {
        INumericFilterValue FilterValue { get; }
    }
}
