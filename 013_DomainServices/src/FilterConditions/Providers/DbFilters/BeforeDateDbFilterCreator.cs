/*
 * Turns a Before date condition into a filter keeping rows whose attribute is on or before the
 * given date; <= is inclusive, so the boundary date matches.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class BeforeDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.Before;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, "<=", dateFilterCondition.FilterValue.DateValue ) );
    }
}
