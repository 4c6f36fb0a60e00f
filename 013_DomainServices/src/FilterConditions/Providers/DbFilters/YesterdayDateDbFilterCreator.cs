/*
 * Builds an exact = filter on the day before today, read from the proxy at each call. Subtracting
 * a whole day crosses month and year ends correctly: 1 March 2024 gives 29 February 2024.
 */
using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.StaticProxies;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class YesterdayDateDbFilterCreator : IDateDbFilterCreator
    {
        private readonly IDateTimeProxy dateTimeProxy;

        public YesterdayDateDbFilterCreator( IDateTimeProxy dateTimeProxy ) => this.dateTimeProxy = dateTimeProxy;

        public FilterConditionOperator Operator => FilterConditionOperator.Yesterday;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition ) =>
            new( new DbDateFilterAttribute( dbAttributeDefinition, "=", dateTimeProxy.Today.Subtract( TimeSpan.FromDays( 1 ) ) ) );
    }
}
