/*
 * A join-table row that links an article level to a sub-article category.
 */
namespace Domain
{
	public class ArticleLevelSubArticleCategoryMap : Infrastructure.ORM.DbParametricItem
	{
		public int ArticleLevelId { get; set; }

		public int SubArticleCategoryId { get; set; }

		public SubArticleCategory SubArticleCategory { get; set; }
	}
}
