/*
 * String-backed identifier for a modelled system, handed out by the systems cache. Strings convert
 * to it implicitly, and equality and hashing come from ConceptAs<string>.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class ModelledSystemId : ConceptAs<string>, IEquatable<ModelledSystemId>
    {
        public static ModelledSystemId Empty = string.Empty;

        public static implicit operator ModelledSystemId(string value)
        {
            return new ModelledSystemId { Value = value };
        }

        public static bool operator ==(ModelledSystemId a, ModelledSystemId b)
        {
            // The casts route the comparison to the base operator; without them this operator
            // would call itself and recurse without end.
            return (ConceptAs<string>)a == (ConceptAs<string>)b;
        }
        public static bool operator !=(ModelledSystemId a, ModelledSystemId b)
        {
            return !(a == b);
        }

        public bool Equals(ModelledSystemId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelledSystemId && Equals((ModelledSystemId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
