/*
 * Binds the generic dynamic GUI loader to articles, keying each Article by Id and each ArticleData
 * row by ArticleId.
 */
using Domain.Equipments;
using Infrastructure.ORM;

namespace Domain.DynGui
{
	public class ArticleDynamicGuiAttributesItemLoader : DynamicGuiAttributesItemLoader<Article, ArticleData>
	{
		public ArticleDynamicGuiAttributesItemLoader(IDbItemBuilderFactory builderFactory)
			: base(builderFactory, (Article article) => article.Id, (data) => data.ArticleId)
		{
		}
	}
}
