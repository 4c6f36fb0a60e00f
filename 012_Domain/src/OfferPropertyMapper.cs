/*
 * Builds the Offer property list from its own columns, plus the properties of its supplier,
 * contact person and tender, each under its own group label.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class OfferPropertyMapper : ItemPropertyMapper<Offer>
	{
		public OfferPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
			AddRelatedMapper(x => x.Supplier, Language.Get("LANG_SUPPLIER"));
			AddRelatedMapper(x => x.ContactPerson, Language.Get("LANG_CONTACT_PERSON"));
			AddRelatedMapper(x => x.Tender, Language.Get("LANG_TENDER"));
		}
	}
}
