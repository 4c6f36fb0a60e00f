/*
 * Turns an Equals date condition into an exact = comparison with the given date; unlike After and
 * Before, it turns CoalesceToDefault off for the attribute.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class EqualsDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.Equals;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, "=", dateFilterCondition.FilterValue.DateValue ) { CoalesceToDefault = false } );
    }
}
