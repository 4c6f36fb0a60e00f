/*
 * Maps ArticleDefaultProduct onto the product table. The id is a serial key; number, name, model
 * and make carry label constants for display; article_id is numeric; supplier_id and
 * manufacturer_id resolve to Firm rows.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class ArticleDefaultProductMapper : DbItemMapper<ArticleDefaultProduct>
	{
		public ArticleDefaultProductMapper() : base("product")
		{
			// SerialId marks id as the table's generated key column.
			SerialId("id").BindTo(x => x.Id);
			Value("no").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER");
			Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
			Value("model").BindTo(x => x.ModelNumber).WithLabelConstant("LANG_MODEL");
			Value("fabricate").BindTo(x => x.Make).WithLabelConstant("LANG_MANUFACTURE");
			Value("article_id").WithAttributeType(new AttributeType(AttributeDataType.Number)).BindTo(x => x.ArticleId);
			this.BelongsTo<Firm>("supplier_id").BindTo(x => x.Supplier);
			this.BelongsTo<Firm>("manufacturer_id").BindTo(x => x.Manufacturer);
		}
	}
}
