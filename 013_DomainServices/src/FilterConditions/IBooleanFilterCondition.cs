/*
 * A filter condition that carries a boolean filter value.
 */
namespace Domain.Services.FilterConditions {
    public interface IBooleanFilterCondition : IFilterCondition {
        IBooleanFilterValue FilterValue { get; }
    }
}
