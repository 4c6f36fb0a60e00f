/*
 * Pairs CanHandle, which tests a filter condition, with Create, which turns a condition into a
 * DbFilter.
 */
namespace Domain.Services.FilterConditions.Providers
{
    using Infrastructure.ORM;

    public interface ICanCreateConditionDbFilter
    {
        DbFilter Create(IFilterCondition filterCondition);
        bool CanHandle(IFilterCondition filterCondition);
    }
}
