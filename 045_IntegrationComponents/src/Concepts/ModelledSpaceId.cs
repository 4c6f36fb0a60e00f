/*
 * String-backed identifier for a modelled space. Strings convert to it implicitly, and equality
 * and hashing come from ConceptAs<String>, so == and Equals give the same answer.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class ModelledSpaceId : ConceptAs<String>, IEquatable<ModelledSpaceId>
    {
        public static readonly ModelledSpaceId Empty = string.Empty;

        public static implicit operator ModelledSpaceId(String value)
        {
            return new ModelledSpaceId { Value = value };
        }

        public static bool operator ==(ModelledSpaceId a, ModelledSpaceId b)
        {
            // The casts route the comparison to the base operator; without them this operator
            // would call itself and recurse without end.
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }

        public static bool operator !=(ModelledSpaceId a, ModelledSpaceId b)
        {
            return !(a == b);
        }

        public bool Equals(ModelledSpaceId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelledSpaceId && Equals((ModelledSpaceId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
