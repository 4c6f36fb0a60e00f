/*
 * Wraps a value as a key whose identity is its string form. Equality compares the Convert.ToString
 * text ordinally, with or without case as set at construction. GetHashCode follows the same rule,
 * so keys that compare equal hash alike. Because only text is compared, the values 42 and "42"
 * make equal keys.
 */
using System;

namespace Integration.Components.Concepts
{
    public abstract class GenericKey<TKey> : IEquatable<GenericKey<TKey>>
    {
        private readonly TKey value;
        private readonly bool caseSensitive;

        protected GenericKey(TKey value, bool caseSensitive = false)
        {
            this.value = value;
            this.caseSensitive = caseSensitive;
        }

        public static bool operator ==(GenericKey<TKey> a, GenericKey<TKey> b)
        { return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b)); }

        public static bool operator !=(GenericKey<TKey> a, GenericKey<TKey> b)
        { return !(a == b); }

        public TKey Value
        { get { return value; } }

        public string AsString
        { get { return value == null ? String.Empty : Convert.ToString(value); } }

        /// <summary>
        /// Whitespace-only text counts as empty, as does a null value.
        /// </summary>
        public bool IsEmpty
        { get { return String.IsNullOrWhiteSpace(AsString); } }

        public bool Equals(GenericKey<TKey> other)
        {
            if(ReferenceEquals(this, other)) return true;
            if(ReferenceEquals(other, null)) return false;
            // Distinct blank keys never match, so two empty keys are unequal unless they are the
            // same instance.
            if(this.IsEmpty || other.IsEmpty) return false;

            var comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            return string.Equals(this.AsString, other.AsString, comparison);
        }
        public override bool Equals(object obj)
        { return obj is GenericKey<TKey> && Equals((GenericKey<TKey>) obj); }

        public override int GetHashCode()
        {
            // Keys that compare equal without regard to case must hash alike.
            return caseSensitive ? AsString.GetHashCode() : StringComparer.OrdinalIgnoreCase.GetHashCode(AsString);
        }
    }
}
