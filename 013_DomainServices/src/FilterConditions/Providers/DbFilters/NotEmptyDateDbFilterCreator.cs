/*
 * Turns a NotEmpty date condition into an IS NOT NULL test and ignores the condition's value;
 * CoalesceToDefault is off so the test sees the stored column.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class NotEmptyDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.NotEmpty;
        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition )
        {
            return new DbFilter( new DbFilterAttribute( dbAttributeDefinition, "IS NOT", null ) { CoalesceToDefault = false } );
        }
    }
}
