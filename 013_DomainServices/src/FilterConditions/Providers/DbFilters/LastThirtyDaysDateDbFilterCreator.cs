/*
 * Builds a lower-bound filter for dates on or after 30 days before today, reading Today from the
 * injected proxy on every Create call. If Today is 31 March, the bound is 1 March; there is no
 * upper bound, so future dates also match.
 */
using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.StaticProxies;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class LastThirtyDaysDateDbFilterCreator : IDateDbFilterCreator
    {
        private readonly IDateTimeProxy dateTimeProxy;

        public LastThirtyDaysDateDbFilterCreator( IDateTimeProxy dateTimeProxy ) => this.dateTimeProxy = dateTimeProxy;

        public FilterConditionOperator Operator => FilterConditionOperator.LastThirtyDays;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, ">=", dateTimeProxy.Today.Subtract( TimeSpan.FromDays( 30 ) ) ) );
    }
}
