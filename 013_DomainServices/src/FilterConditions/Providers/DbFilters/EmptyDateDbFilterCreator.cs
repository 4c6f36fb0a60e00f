/*
 * Turns an Empty date condition into an IS NULL test and ignores the condition's value;
 * CoalesceToDefault is off, keeping the null test on the column as stored.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class EmptyDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.Empty;
        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition )
        {
            return new DbFilter( new DbFilterAttribute( dbAttributeDefinition, "IS", null ) { CoalesceToDefault = false} );
        }
    }
}
