/*
 * Builds a filter for values on or after the current user's last login. The login service is Lazy,
 * so it is first resolved on the first Create call. With no recorded login the result is
 * DbFilter.Empty, not a comparison. It uses a plain DbFilterAttribute rather than the date variant
 * used by the other date creators.
 */
using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.FilterConditions.Providers.DbFilters
{
    internal class SinceLastLoginDateDbFilterCreator : IDateDbFilterCreator
    {
        private readonly Lazy<IUserLogin> userLogin;

        public SinceLastLoginDateDbFilterCreator( Lazy<IUserLogin> userLogin ) => this.userLogin = userLogin;

        public FilterConditionOperator Operator => FilterConditionOperator.SinceLastLogin;

        public DbFilter Create( DbAttributeDefinition dbAttributeDefinition, DateFilterCondition dateFilterCondition )
        {
            DateTime? lastLogin = userLogin.Value.GetLastLoginForCurrentUser().Value;
            if ( lastLogin == null )
            {
                return DbFilter.Empty;
            }

            return new DbFilter( new DbFilterAttribute( dbAttributeDefinition, ">=", lastLogin.Value ) );
        }
    }
}
