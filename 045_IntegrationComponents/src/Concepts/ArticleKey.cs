/*
 * Base for article keys. It fixes comparison to ignore case and narrows Equals(object) so that it
 * accepts only other ArticleKey instances before comparing text.
 */
using System;

namespace Integration.Components.Concepts
{
    public abstract class ArticleKey : GenericKey<object>, IEquatable<ArticleKey>
    {
        protected const bool CASE_SENSITIVE = false;
        protected ArticleKey(object value) : base(value, CASE_SENSITIVE) { }

        public bool Equals(ArticleKey other)
        { return base.Equals(other); }

        public override bool Equals(object obj)
        { return obj is ArticleKey && Equals((ArticleKey) obj); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
