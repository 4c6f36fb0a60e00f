/*
 * String-backed identifier for a planned article. Strings convert to it implicitly, equality comes
 * from ConceptAs<String>, and it also converts implicitly to int for numeric use.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class PlannedArticleId : ConceptAs<String>, IEquatable<PlannedArticleId>
    {
        public static readonly PlannedArticleId Empty = string.Empty;

        public static implicit operator PlannedArticleId(String value)
        {
            return new PlannedArticleId { Value = value };
        }
        public static implicit operator int(PlannedArticleId id)
        {
            int result;
            // Text that does not parse as an int becomes 0. For example, "42" gives 42, while "A7"
            // or "" gives 0.
            return int.TryParse(id.Value, out result) ? result : 0;
        }

        public static bool operator ==(PlannedArticleId a, PlannedArticleId b)
        {
            // The casts route the comparison to the base operator; without them this operator
            // would call itself and recurse without end.
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }
        public static bool operator !=(PlannedArticleId a, PlannedArticleId b)
        {
            return !(a == b);
        }

        public bool Equals(PlannedArticleId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is PlannedArticleId && Equals((PlannedArticleId)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
