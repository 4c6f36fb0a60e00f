/*
 * Builds the property list for an Agreement: its own database columns under a general-marks group,
 * the related Offer's properties, then one property per dynamic data attribute from the agreement
 * cache.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class AgreementPropertyMapper : ItemPropertyMapper<Agreement>
	{
		public AgreementPropertyMapper(IItemPropertyMapperFactory mapperFactory, IAgreementPropertyMapperSettings settings) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
			AddRelatedMapper(x => x.Offer, Language.Get("LANG_OFFER"));

			// Each dynamic attribute's group label joins the specification text and the flag's
			// name; the group argument is not used, and AgreementData rows link back through
			// agreement_id.
			foreach (var d in settings.AgreementCache.BuildDynamicDataAttributes<Agreement, AgreementData>((flag, group) => $"{Language.Get("LANG_SPESIFICATION")} - {flag.Name}", "agreement_id"))
				AddProperty(d, d.AttributeGroupFormat);
		}
	}
}
