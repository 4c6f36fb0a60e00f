/*
 * String-backed identifier for a modelled room. Strings convert to it implicitly, and equality and
 * hashing come from ConceptAs<String>, so == and Equals give the same answer.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class ModelledRoomId : ConceptAs<String>, IEquatable<ModelledRoomId>
    {
        public static readonly ModelledRoomId Empty = string.Empty;

        public static implicit operator ModelledRoomId(String value)
        {
            return new ModelledRoomId { Value = value };
        }

        public static bool operator ==(ModelledRoomId a, ModelledRoomId b)
        {
            // The casts route the comparison to the base operator; without them this operator
            // would call itself and recurse without end.
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }

        public static bool operator !=(ModelledRoomId a, ModelledRoomId b)
        {
            return !(a == b);
        }

        public bool Equals(ModelledRoomId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelledRoomId && Equals((ModelledRoomId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
