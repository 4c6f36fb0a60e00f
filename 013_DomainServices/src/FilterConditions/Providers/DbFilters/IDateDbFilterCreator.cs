/*
 * Declares a creator tied to the FilterConditionOperator it reports, which builds a DbFilter on a
 * database attribute definition from a DateFilterCondition.
 */
namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public interface IDateDbFilterCreator
    {
        FilterConditionOperator Operator { get; }

        DbFilter Create(DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition);
    }
}
