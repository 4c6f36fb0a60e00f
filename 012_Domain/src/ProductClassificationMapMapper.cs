/*
 * Maps ProductClassificationMap to the offered_article_classification table. Two integer columns
 * are bound to the type and product ids, and the entry is loaded through the
 * classification_entry_id foreign key.
 */
using Infrastructure.ORM;
using AttributeDataType = Infrastructure.AttributeDataType;

namespace Domain
{
    public class ProductClassificationMapMapper : DbItemMapper<ProductClassificationMap>
    {
        public ProductClassificationMapMapper()
            :base("offered_article_classification")
        {
            Value("classification_type_id").BindTo(x => x.ClassificationTypeId)
                .WithAttributeType(AttributeDataType.Integer);

            Value("offered_article_id").BindTo(x => x.ProductId)
                .WithAttributeType(AttributeDataType.Integer);

            BelongsTo<ClassificationEntry>("classification_entry_id")
                .BindTo(x => x.ClassificationEntry);

        }
    }
}
