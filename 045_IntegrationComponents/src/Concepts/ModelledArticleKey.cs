/*
 * Article key for modelled articles. Equals(object) accepts any ArticleKey, so this key and a
 * PlannedArticleKey with the same text, ignoring case, compare equal.
 */
namespace Integration.Components.Concepts
{
    public class ModelledArticleKey : ArticleKey
    {
        public ModelledArticleKey(object value) : base(value) {}

        public static readonly ModelledArticleKey Empty = new ModelledArticleKey(null);

        public override bool Equals(object obj)
        { return obj is ArticleKey && Equals((ArticleKey) obj); }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
