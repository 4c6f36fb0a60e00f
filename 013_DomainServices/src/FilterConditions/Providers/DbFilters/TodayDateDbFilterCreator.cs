/*
 * Builds an exact = filter on today's date read from the proxy at each call. The .Date call drops
 * any time of day; Yesterday subtracts a day from Today without calling .Date.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.StaticProxies;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class TodayDateDbFilterCreator : IDateDbFilterCreator
    {
        private readonly IDateTimeProxy dateTimeProxy;

        public TodayDateDbFilterCreator( IDateTimeProxy dateTimeProxy ) => this.dateTimeProxy = dateTimeProxy;
        public FilterConditionOperator Operator => FilterConditionOperator.Today;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, "=", dateTimeProxy.Today.Date ) );
    }
}
