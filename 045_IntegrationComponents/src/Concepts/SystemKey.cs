using System;

namespace Integration.Components.Concepts
{
    /// <summary>
    /// Key value of a system, compared without regard to case; the planned and the modelled key of one system compare equal.
    /// </summary>
    public abstract class SystemKey : GenericKey<object>, IEquatable<SystemKey>
    {
        protected const bool CASE_SENSITIVE = false;
        protected SystemKey(object value) : base(value, CASE_SENSITIVE) { }

        public bool Equals(SystemKey other)
        { return base.Equals(other); }

        public override bool Equals(object obj)
        { return obj is SystemKey && Equals((SystemKey) obj); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
