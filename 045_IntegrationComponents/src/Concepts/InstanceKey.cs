/*
 * Base for instance keys. It fixes comparison to ignore case and narrows Equals(object) so that it
 * accepts only other InstanceKey instances before comparing text.
 */
using System;

namespace Integration.Components.Concepts
{
    public abstract class InstanceKey : GenericKey<object>, IEquatable<InstanceKey>
    {
        protected const bool CASE_SENSITIVE = false;
        protected InstanceKey(object value) : base(value, CASE_SENSITIVE) { }

        public bool Equals(InstanceKey other)
        { return base.Equals(other); }

        public override bool Equals(object obj)
        { return obj is InstanceKey && Equals((InstanceKey) obj); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
