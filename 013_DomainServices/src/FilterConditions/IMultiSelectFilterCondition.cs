/*
 * Extends IFilterCondition with the selected values held in a HashSet, so each value counts once
 * under the set's equality comparer.
 */
namespace Domain.Services.FilterConditions {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;

    public interface IMultiSelectFilterCondition : IFilterCondition {
        HashSet<IFilterValue> Values { get; }
    }
}
