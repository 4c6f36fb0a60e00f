/*
 * Builds an inclusive date range from two filters joined with And: the start comes from
 * FilterValue and the end from EndFilterValue. With start 1 May and end 31 May, both endpoints
 * match. EndFilterValue must be set, or dereferencing it throws.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class RangeDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.DateRange;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition )
        {
            var afterStartDate = new DbFilter( new DbDateFilterAttribute( dbAttributeDefinition, ">=", dateFilterCondition.FilterValue.DateValue ) );
            var beforeEndDate = new DbFilter( new DbDateFilterAttribute( dbAttributeDefinition, "<=", dateFilterCondition.EndFilterValue!.DateValue ) );

            return afterStartDate.And( beforeEndDate );
        }
    }
}
