/*
 * Supplies attribute configurations for IFC occurrences by specialising
 * AttributeConfigurationBuilder with the "ifc-occurrence" type and the occurrence registry key
 * prefixed with "ifc-". It builds a DefaultOccurrenceAttributeConfiguration as the prebuilt
 * default.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Domain.Services;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Ifc.Occurrences;

namespace Galtenix.Client.Bim
{
	public class OccurrenceAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		private const string ConfigType = "ifc-occurrence";
		private readonly IItemPropertyMapper<Occurrence> mapper;
		private readonly IItemCache itemCache;

		public OccurrenceAttributeConfigurationBuilder(
			OccurrenceConfigurationAttributeDefinitionManager configurationAttributeManager,
			IUserPermission userPermission,
			IItemPropertyMapper<Occurrence> mapper,
			IItemCache itemCache)
			: base(ConfigType, configurationAttributeManager, Registry.Key.OccurrenceConfiguration.WithPrefix("ifc-"), userPermission, itemCache)
		{
			this.mapper = mapper;
			this.itemCache = itemCache;
			// Set after the base constructor has run, whereas the article builder leaves this base
			// property untouched.
			ConfigsNeedsKey = false;
		}

		protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			// The argument order differs from the article default: here the config type comes
			// before the attribute manager.
			return new DefaultOccurrenceAttributeConfiguration(ConfigType, GaltenixAttributeManager, itemCache, mapper, manager);
		}
	}
}
