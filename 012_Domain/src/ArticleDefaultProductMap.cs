/*
 * Links an article to its default product through default_offered_article. The mapper resolves
 * offered_article_id into the product and reads article_id as a number.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleDefaultProductMap : DbParametricItem
	{
		public ArticleDefaultProduct Product { get; set; }
		public int ArticleId { get; set; }
	}

	public class ArticleDefaultProductMapMapper : DbItemMapper<ArticleDefaultProductMap>
	{
		public ArticleDefaultProductMapMapper() : base("default_offered_article")
		{
			// The foreign key's data type is declared explicitly as Number before it is bound to
			// Product.
			this.BelongsTo<ArticleDefaultProduct>("offered_article_id")
				.ForeignKeyType(new AttributeType(AttributeDataType.Number))
				.BindTo(x => x.Product);

			Value("article_id").WithAttributeType(new AttributeType(AttributeDataType.Number)).BindTo(x => x.ArticleId);
		}
	}
}
