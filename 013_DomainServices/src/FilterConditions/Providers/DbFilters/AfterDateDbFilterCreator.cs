/*
 * Turns an After date condition into a filter keeping rows whose attribute is on or after the
 * given date; >= is inclusive, so the boundary date matches.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class AfterDateDbFilterCreator : IDateDbFilterCreator
    {
        public FilterConditionOperator Operator => FilterConditionOperator.After;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, ">=", dateFilterCondition.FilterValue.DateValue ) );
    }
}
