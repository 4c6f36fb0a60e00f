/*
 * Wraps a string as a typed concept for a modelled article's external id. Empty is built through
 * the implicit conversion. Equality and hashing both defer to the base concept, so they stay
 * consistent with each other.
 */
using Infrastructure.Framework.Concepts;

namespace Integration.Components
{
    public class ModelledArticleExtId : ConceptAs<string>
    {
        public static readonly ModelledArticleExtId Empty = (ModelledArticleExtId)string.Empty;

        public static implicit operator ModelledArticleExtId(string value)
        {
            return new ModelledArticleExtId {Value = value};
        }

        public override bool Equals(object other)
        {
            // The type check stops an object of a different concept type from being equal to this
            // one, even if it wraps the same string.
            return (other is ModelledArticleExtId)
                   && base.Equals((ModelledArticleExtId) other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
