/*
 * Maps rows of product_file_relations onto ProductFileMap. It declares the offered_article_id,
 * file and classification keys as integers, and offered_article_id links to the Product entity.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class ProductFileMapMapper : FileMapMapper<ProductFileMap>
    {
        public ProductFileMapMapper() : base("product_file_relations")
        {
            this.Value("offered_article_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            this.BelongsTo<Product>("offered_article_id").BindTo(x => x.Product);
            this.BelongsTo<ProductFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
