/*
 * Builds a lower-bound filter for dates on or after seven days before today, reading Today from
 * the injected proxy on every Create call. If Today is 10 June, the bound is 3 June inclusive;
 * future dates also match.
 */
using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.StaticProxies;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class LastWeekDateDbFilterCreator : IDateDbFilterCreator
    {
        private readonly IDateTimeProxy dateTimeProxy;

        public LastWeekDateDbFilterCreator( IDateTimeProxy dateTimeProxy ) => this.dateTimeProxy = dateTimeProxy;

        public FilterConditionOperator Operator => FilterConditionOperator.LastWeek;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, ">=", dateTimeProxy.Today.Subtract( TimeSpan.FromDays( 7 ) ) ) );
    }
}
