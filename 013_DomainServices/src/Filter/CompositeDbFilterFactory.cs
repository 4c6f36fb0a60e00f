/*
 * Combines several filter factories into one group whose filters are joined with AND or OR.
 * Because a group is itself a filter factory, groups can nest. GetFilterFor asks each child for a
 * filter, drops null results and folds the rest from left to right, so three children A, B and C
 * under OR give (A.Or(B)).Or(C).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Services.Filter.Serialization;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain.Services.Filter
{
    public class CompositeDbFilterFactory : IFilterFactory
    {
        public CompositeDbFilterFactory(IList<IFilterFactory> subFactories, bool isAndGroup)
        {
            SubFactories = subFactories;
            IsAndGroup = isAndGroup;
        }

        public IList<IFilterFactory> SubFactories { get; }
        public bool IsAndGroup { get; }

        /// <summary>
        /// True only when a direct child is another group; deeper levels are not inspected.
        /// </summary>
        public bool IsComplexFilter => SubFactories.Any(sf => sf is CompositeDbFilterFactory);
        public bool IsValid => SubFactories.All(f => f.IsValid);

        public DbFilter GetFilterFor(Type entityType)
        {
            Func<DbFilter, DbFilter, DbFilter> aggregateFunction;
            if (IsAndGroup)
            {
                aggregateFunction = (f1, f2) => f1.And(f2);
            }
            else
            {
                aggregateFunction = (f1, f2) => f1.Or(f2);
            }

            // A child that yields null is skipped, so one unusable child does not void the group;
            // for example, a DbFilterFactory that is invalid or was built for another entity type
            // gives null. If every child yields null, the group returns null as well.
            var filters = SubFactories.Select(x => x.GetFilterFor(entityType)).Where(x => x != null).ToList();
            if (filters.Any())
            {
                return filters.Aggregate(aggregateFunction);
            }

            return null;
        }

        public ISerializedFilter GetSerializedFilter()
        {
            return new SerializedFilterGroup(SubFactories, IsAndGroup);
        }

        public IFilterFactory Copy()
        {
            var subFactoryCopies = new List<IFilterFactory>();
            // Each child is copied through its own Copy, so nested groups are copied to full depth
            // and the new list is not shared with this instance.
            SubFactories.ForEach(sf => subFactoryCopies.Add(sf.Copy()));
            return new CompositeDbFilterFactory(subFactoryCopies, IsAndGroup);
        }
    }
}
