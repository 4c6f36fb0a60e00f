/*
 * Links a product to a classification entry, as mapped from offered_article_classification by
 * ProductClassificationMapMapper.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ProductClassificationMap : DbParametricItem
    {
        public ClassificationEntry ClassificationEntry { get; set; }
        public int ClassificationId { get; set; }
        public int ClassificationTypeId { get; set; }
        public int ProductId { get; set; }
    }
}
