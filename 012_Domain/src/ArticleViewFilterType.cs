/*
 * Names one article view filter type; the entity carries only that name.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ArticleViewFilterType : DbParametricItem
    {
        public string Name { get; set; }
    }
}
