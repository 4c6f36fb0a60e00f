/*
 * String-backed identifier for a modelled instance. Strings convert to it implicitly, and equality
 * and hashing come from ConceptAs<String>. ToString shows a readable marker when the identifier is
 * empty.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class ModelledInstanceId : ConceptAs<String>, IEquatable<ModelledInstanceId>
    {
        public static readonly ModelledInstanceId Empty = string.Empty;

        public static implicit operator ModelledInstanceId(String value)
        {
            return new ModelledInstanceId { Value = value };
        }

        public static bool operator ==(ModelledInstanceId a, ModelledInstanceId b)
        {
            // The casts route the comparison to the base operator; without them this operator
            // would call itself and recurse without end.
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }

        public static bool operator !=(ModelledInstanceId a, ModelledInstanceId b)
        {
            return !(a == b);
        }

        public bool Equals(ModelledInstanceId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelledInstanceId && Equals((ModelledInstanceId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // An empty identifier prints as "[Empty]" rather than as blank text, which makes it
            // visible in logs and messages.
            return IsEmpty() ? "[Empty]" : Value;
        }
    }
}
