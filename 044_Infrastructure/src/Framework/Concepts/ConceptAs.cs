using System;
using System.Collections.Generic;

namespace Infrastructure.Framework.Concepts
{
    /// <summary>
    /// A domain value (an id, a quantity) wrapping one primitive: two concepts are equal when
    /// their values are, and a concept converts to its value.
    /// </summary>
    public class ConceptAs<T> : IEquatable<ConceptAs<T>>
    {
        public T Value { get; set; }

        /// <summary>True for the default value, and for a null or empty string.</summary>
        public bool IsEmpty() =>
            Value == null || EqualityComparer<T>.Default.Equals(Value, default(T)) || (Value is string text && text.Length == 0);

        public bool Equals(ConceptAs<T> other) =>
            !ReferenceEquals(other, null) && EqualityComparer<T>.Default.Equals(Value, other.Value);

        public override bool Equals(object obj) => Equals(obj as ConceptAs<T>);

        public override int GetHashCode() => Value == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Value);

        public override string ToString() => Value == null ? string.Empty : Value.ToString();

        public static bool operator ==(ConceptAs<T> left, ConceptAs<T> right) =>
            ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);

        public static bool operator !=(ConceptAs<T> left, ConceptAs<T> right) => !(left == right);

        public static implicit operator T(ConceptAs<T> concept) => ReferenceEquals(concept, null) ? default(T) : concept.Value;
    }
}
