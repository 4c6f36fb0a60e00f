/*
 * Dynamic GUI data rows stored in article_data, extended with the owning article id and the
 * article a value was inherited from.
 */
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
	public class ArticleData : DynGuiData
	{
		public int ArticleId { get; set; }
		/// <summary>
		/// The setter is private, so only mapping fills it, from inherited_from.
		/// </summary>
		public int? InheritedValueFromArticleId { get; private set; }
	}

	public class ArticleDataMapper : DynGuiDataMapper<ArticleData>
	{
		public ArticleDataMapper() : base("article_data")
		{
			this.Value("article_id").BindTo(x => x.ArticleId).WithAttributeType(AttributeDataType.Number);
			this.Value("inherited_from").BindTo(x => x.InheritedValueFromArticleId);
		}
	}
}
