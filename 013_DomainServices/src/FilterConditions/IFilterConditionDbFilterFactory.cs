/*
 * Declares the conversion of a set of filter conditions into one DbFilter.
 */
namespace Domain.Services.FilterConditions {
    using Infrastructure.ORM;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IFilterConditionDbFilterFactory {
        DbFilter ToDbFilter(IEnumerable<IFilterCondition> filterConditions);
    }
}
