/*
 * Builds the Individual property list from its database mapper, then uses the settings' custom
 * label for RegistrationNumber instead of LANG_ALT_ID when one is set.
 */
using System.Runtime.CompilerServices;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class IndividualPropertyMapper : ItemPropertyMapper<Individual>
	{
		public IndividualPropertyMapper(IItemPropertyMapperFactory mapperFactory, IIndividualPropertyMapperSettings settings) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
			var customLabel = settings.CustomLabel;

			// A null or empty label keeps the default.
			if (!string.IsNullOrEmpty(customLabel))
				GetProperty(x => x.RegistrationNumber).OverrideLabel(FormattableStringFactory.Create("{0}", customLabel));
		}
	}
}
