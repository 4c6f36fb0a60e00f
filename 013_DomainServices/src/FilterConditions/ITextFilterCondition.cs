/*
 * Extends IFilterCondition with a single text filter value.
 */
namespace Domain.Services.FilterConditions {
    public interface ITextFilterCondition : IFilterCondition {
        ITextFilterValue TextValue { get; }
    }
}
