using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    /// <summary>
    /// The item mapper's attribute of the item's level and its parent levels, reached through the
    /// mapper interface an item builder hands out (the same cached definition the item's values
    /// are stored under).
    /// </summary>
    public static class ArticleMapperExtensions
    {
        public static DbAttributeDefinition GetArticleLevelParentIdsAttributeDefinition(this IDbItemMapper<Article> mapper)
        {
            return ((ArticleMapper)mapper).GetArticleLevelParentIdsAttributeDefinition();
        }
    }
}
