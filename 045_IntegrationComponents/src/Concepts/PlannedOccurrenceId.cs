/*
 * String-backed identifier for a planned occurrence. Strings convert to it implicitly and it
 * converts implicitly to int. Equality and hashing come from ConceptAs<String>, and ToString marks
 * empty values.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class PlannedOccurrenceId : ConceptAs<String>, IEquatable<PlannedOccurrenceId>
    {
        public static readonly PlannedOccurrenceId Empty = string.Empty;

        public static implicit operator PlannedOccurrenceId(String value)
        {
            return new PlannedOccurrenceId { Value = value };
        }
        public static implicit operator int(PlannedOccurrenceId id)
        {
            int result;
            // Non-numeric text yields 0. For example, "15" gives 15 and "x15" gives 0, so 0 cannot
            // tell a parse failure from a real zero.
            return int.TryParse(id.Value, out result) ? result : 0;
        }

        public bool Equals(PlannedOccurrenceId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is PlannedOccurrenceId && Equals((PlannedOccurrenceId)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // An empty identifier prints as "[Empty]" instead of blank text.
            return IsEmpty() ? "[Empty]" : Value;
        }
    }
}
