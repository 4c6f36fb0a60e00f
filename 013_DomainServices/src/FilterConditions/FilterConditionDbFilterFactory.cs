/*
 * Combines filter conditions into one database filter. Each registered maker that can handle a
 * condition builds a part, and all parts are joined with And, starting from DbFilter.Empty.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.TypeDiscovery;
using Domain.Services.FilterConditions.Providers;

namespace Domain.Services.FilterConditions
{
    public class FilterConditionDbFilterFactory : IFilterConditionDbFilterFactory
    {
        private readonly IInstancesOf<ICanCreateConditionDbFilter> dbFilterMakers;

        public FilterConditionDbFilterFactory(IInstancesOf<ICanCreateConditionDbFilter> dbFilterMakers)
        {
            this.dbFilterMakers = dbFilterMakers;
        }

        public DbFilter ToDbFilter(IEnumerable<IFilterCondition> filterConditions)
        {
            var collection = filterConditions.ToList();
            if (!collection.Any())
            {
                return DbFilter.Empty;
            }

            var dbFilter = DbFilter.Empty;
            foreach (var condition in collection)
            {
                // Every maker that accepts a condition adds its own part, so one condition can add
                // several parts, and a condition no maker accepts adds nothing.
                foreach (var maker in this.dbFilterMakers)
                {
                    if (!maker.CanHandle(condition))
                    {
                        continue;
                    }

                    var filterPart = maker.Create(condition);
                    dbFilter = dbFilter.And(filterPart);
                }
            }

            return dbFilter;
        }
    }
}
