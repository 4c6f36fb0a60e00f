/*
 * Maps rows of the article_file_relations query onto ArticleFileMap. It declares the article, file
 * and classification keys as integers and links each key to its entity, on top of the two path
 * columns from FileMapMapper.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class ArticleFileMapMapper : FileMapMapper<ArticleFileMap>
    {
        public ArticleFileMapMapper() : base("article_file_relations")
        {
            this.Value("article_id").WithAttributeType(AttributeDataType.Integer);
            this.Value("fileid").WithAttributeType(AttributeDataType.Integer);
            this.Value("classification_id").WithAttributeType(AttributeDataType.Integer);

            // Each BelongsTo reuses a key column declared above to reach the related entity.
            this.BelongsTo<Article>("article_id").BindTo(x => x.Article);
            this.BelongsTo<ArticleFile>("fileid").BindTo(x => x.File);
            this.BelongsTo<FileClassification>("classification_id").BindTo(x => x.Classification);
        }
    }
}
