/*
 * String-backed identifier for a modelled article. An implicit conversion turns any string into
 * one, and equality is delegated entirely to ConceptAs<String>, so typed and untyped comparisons
 * agree.
 */
using System;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Concepts
{
    public class ModelledArticleId : ConceptAs<String>, IEquatable<ModelledArticleId>
    {
        /// <summary>
        /// Built through the implicit conversion below.
        /// </summary>
        public static readonly ModelledArticleId Empty = string.Empty;

        public static implicit operator ModelledArticleId(String value)
        {
            return new ModelledArticleId { Value = value };
        }

        public static bool operator ==(ModelledArticleId a, ModelledArticleId b)
        {
            // The casts route the comparison to the base type's operator; comparing a and b
            // directly would call this operator again and recurse without end.
            return (ConceptAs<String>)a == (ConceptAs<String>)b;
        }
        public static bool operator !=(ModelledArticleId a, ModelledArticleId b)
        {
            return !(a == b);
        }

        public bool Equals(ModelledArticleId other)
        {
            return base.Equals(other);
        }

        public override bool Equals(object obj)
        {
            return obj is ModelledArticleId && Equals((ModelledArticleId) obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
