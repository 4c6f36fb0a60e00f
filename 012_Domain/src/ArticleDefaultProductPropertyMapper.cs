/*
 * Builds the property set shown for a default product: every column of its database mapper under
 * the product heading, plus the manufacturer's and supplier's properties, both grouped under
 * general marks.
 */
using Languages;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
	public class ArticleDefaultProductPropertyMapper : ItemPropertyMapper<ArticleDefaultProduct>
	{
		public ArticleDefaultProductPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_PRODUCT"));

			AddRelatedMapper(x => x.Manufacturer, Language.Get("LANG_MANUFACTURER")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
			AddRelatedMapper(x => x.Supplier, Language.Get("LANG_SUPPLIER")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
		}
	}
}
