/*
 * Article key for planned articles. Equals(object) accepts any ArticleKey, so this key and a
 * ModelledArticleKey with the same text, ignoring case, compare equal.
 */
namespace Integration.Components.Concepts
{
    public class PlannedArticleKey : ArticleKey
    {
        public PlannedArticleKey(object value) : base(value) {}

        public static readonly PlannedArticleKey Empty = new PlannedArticleKey(null);


        public override bool Equals(object obj)
        { return obj is ArticleKey && Equals((ArticleKey) obj); }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
