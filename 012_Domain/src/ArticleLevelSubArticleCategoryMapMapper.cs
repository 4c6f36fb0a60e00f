/*
 * Maps the level and sub-category join table. The sub_category_id column is bound twice: once as
 * the raw int id and once as the related SubArticleCategory item.
 */
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleLevelSubArticleCategoryMapMapper : DbItemMapper<ArticleLevelSubArticleCategoryMap>
	{
		public ArticleLevelSubArticleCategoryMapMapper()
			: base("article_func_structure_article_sub_category_map")
		{
			this.Value("article_level_id").BindTo(x => x.ArticleLevelId).WithAttributeType(Infrastructure.AttributeDataType.Int);
			this.Value("sub_category_id").BindTo(x => x.SubArticleCategoryId).WithAttributeType(Infrastructure.AttributeDataType.Int);
			this.BelongsTo<SubArticleCategory>("sub_category_id").BindTo(x => x.SubArticleCategory);
		}
	}
}
