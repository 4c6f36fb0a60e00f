/*
 * Splits candidates by planned occurrence id and hands each set to the occurrence group factory,
 * which picks and validates the group type. The grouping kind and a NullGrouper as inner grouper
 * are passed to the Grouper base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Grouping
{
    public class OccurrenceGrouper : Grouper
    {
        private readonly IOccurrenceGroupFactory factory;
        public OccurrenceGrouper(IOccurrenceGroupFactory factory) : base(GroupBy.Occurrence, new NullGrouper())
        {
            this.factory = factory;
        }
        
        protected override IEnumerable<LinkedInstancesGroup> PerformGrouping(IEnumerable<LinkedInstanceOccurrence> candidates)
        {
            // Candidates land together when their PlannedOccurrenceId values are equal under the
            // type's default equality. The query is deferred, so the factory runs again on each
            // enumeration.
            return candidates
                .Select(c => new { Item = c, GroupingKey = new ExplicitOccurrenceKey(c.Planned.Occurrence.Id) })
                .GroupBy(rel => rel.GroupingKey)
                .Select(g => factory.BuildFrom(g.Select(x => x.Item)));
        }

        // This is somewhat similar to the ArticleGrouper code 
        private abstract class BaseKey : IEquatable<BaseKey>
        {
            public abstract bool Equals(BaseKey other);
        }

        private sealed class ExplicitOccurrenceKey : BaseKey
        {
            private readonly PlannedOccurrenceId value;

            public ExplicitOccurrenceKey(PlannedOccurrenceId value) { this.value = value; }

            /// <summary>
            /// A null or differently typed key fails the as-cast and compares unequal, which keeps
            /// the typed overload from ever seeing null.
            /// </summary>
            public override bool Equals(BaseKey other)
            {
                var exp = other as ExplicitOccurrenceKey;
                return exp != null && Equals(exp);
            }

            public bool Equals(ExplicitOccurrenceKey other)
            {
                return EqualityComparer<PlannedOccurrenceId>.Default.Equals(value, other.value);
            }

            public override bool Equals(object other)
            {
                var exp = other as ExplicitOccurrenceKey;
                return exp != null && Equals(exp);
            }

            public override int GetHashCode()
            {
                return value != null ? value.GetHashCode() : 0;
            }
        }
    }
}
