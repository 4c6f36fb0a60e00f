/*
 * Groups occurrences by system: each gets a key for the modelled system it belongs to, directly or
 * through its planned system, or else for its planned system, and ISystemGroupFactory wraps each
 * group. MKey and PKey give value equality on their id and never equal each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Grouping
{
    public class SystemGrouper : Grouper
    {
        private readonly ISystemGroupFactory factory;

        public SystemGrouper(IGrouper innerGrouper, ISystemGroupFactory factory) : base(GroupBy.System, innerGrouper)
        {
            this.factory = factory;
        }

        protected override IEnumerable<LinkedInstancesGroup> PerformGrouping(IEnumerable<LinkedInstanceOccurrence> candidates)
        {
            // Example: A's own modelled system is M5 and B only plans a system linked to M5, so
            // both get MKey(M5) and share a group. Nothing runs until the caller enumerates the
            // result.
            return candidates.Select(x => new {Item = x, Key = (x.Modelled.System.HasModelled() ? (Key) new MKey(x.Modelled.System.Modelled.Id) : (x.Planned.System.HasModelled() ? (Key) new MKey(x.Planned.System.Modelled.Id) : new PKey(x.Planned.System.Planned.Id)))})
                .GroupBy(x => x.Key)
                .Select(g => factory.BuildFrom(g.Select(x => x.Item)));
        }

        private abstract class Key : IEquatable<Key>
        {
            public abstract bool Equals(Key other);
        }

        private class MKey : Key, IEquatable<MKey>
        {
            private readonly ModelledSystemId id;

            public MKey(ModelledSystemId id)
            {
                this.id = id;
            }

            /// <summary>
            /// Reached through Equals(Key), whose type test keeps null out; a direct call with null
            /// would throw NullReferenceException.
            /// </summary>
            public bool Equals(MKey other)
            {
                return EqualityComparer<ModelledSystemId>.Default.Equals(other.id, id);
            }

            /// <summary>
            /// Hashes the id that Equals compares, so equal keys land in one hash bucket.
            /// </summary>
            public override int GetHashCode()
            {
                return id.GetHashCode();
            }

            public override bool Equals(Key other)
            {
                return other is MKey && Equals((MKey) other);
            }

            public override bool Equals(object other)
            {
                return other is Key && Equals((Key) other);
            }
        }

        private class PKey : Key, IEquatable<PKey>
        {
            private readonly PlannedSystemId id;

            public PKey(PlannedSystemId id)
            {
                this.id = id;
            }

            public bool Equals(PKey other)
            {
                return EqualityComparer<PlannedSystemId>.Default.Equals(other.id, id);
            }

            public override int GetHashCode()
            {
                return id.GetHashCode();
            }

            public override bool Equals(Key other)
            {
                return other is PKey && Equals((PKey) other);
            }

            public override bool Equals(object other)
            {
                return other is Key && Equals((Key) other);
            }
        }
    }
}
